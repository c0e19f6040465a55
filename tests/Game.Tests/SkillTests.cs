/*
 * Plays matches in the playing scene and checks how characters' skills and the stickman rigs
 * behave. Each test buys or equips through ShopArmorList, loads the playing scene with or without
 * its start generator, runs the engine for set times, and inspects the player, the bot and their
 * parts.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SkillTests : GameTest
{
    [Theory]
    [InlineData("santa")]
    [InlineData("cowboy")]
    [InlineData("ironman")]
    [InlineData("spiderman")]
    public void CharacterSkillHitsTheRivalWhenTheChargeBarIsFullAndTheBarStartsAgain(string id)
    {
        // The character is looked up by its ID. Buying it first matters, since setCurrentArmor is
        // used only on owned armors in these tests.
        int index = ShopArmorList.armors.ToList().FindIndex(a => a.ID == id);
        ShopArmorList.armors[index].pref.buy();
        ShopArmorList.setCurrentArmor(index);
        PlayingScene.Load();
        var bar = PlayingScene.Player.GetComponentInChildren<StickmanSkillViewController>().TopImage;
        var bot = PlayingScene.Bot;
        Assert.NotNull(PlayingScene.Player.archer.transform.Find("Hat"));

        Engine.Run(1);
        // Half full after one second, compared to one decimal place, so the bar fills in about two
        // seconds. By 2.9 s it has fired and begun refilling, hence below 0.5 again.
        Assert.Equal(0.5f, bar.fillAmount, 1);
        Engine.Run(1.9f);
        // Spiderman's skill freezes the bot. The other three hit it, and its health is expected to
        // read exactly 100.
        if (id == "spiderman") Assert.True(bot.freeze);
        else Assert.Equal(100, bot.health.currentHealth);
        Assert.True(bar.fillAmount < 0.5f);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void ASkillIsRefusedUnlessIdleEndsWithoutStartGeneratorAndASpecialWeaponAtStartCannotShoot()
    {
        ShopArmorList.armors[1].pref.buy();
        ShopArmorList.setCurrentArmor(1);
        PlayingScene.Load(withGenerator: false);
        var archer = PlayingScene.Player.archer;
        // While the bow is drawn the skill is refused; after idle it is accepted and is over
        // within 0.6 s.
        archer.setBow(0.5f, 0.5f);
        Assert.False(archer.UseSkill());
        Assert.False(archer.SpecialWeapon);
        archer.idle();
        Assert.True(archer.UseSkill());
        Engine.Run(0.6f);
        Assert.False(archer.UsingSkill || archer.SpecialWeapon);
        Assert.True(archer.isShootable());

        var prefab = Resources.Load<StickmanArcherCharacter>(WeaponPref.weapons[0].resourceName);
        // This changes the loaded prefab asset itself, so the instance made next starts as a
        // special weapon; after its first shot it cannot shoot again.
        prefab.GetComponentInChildren<StickmanArcherController>(true).SpecialWeapon = true;
        var special = Object.Instantiate(prefab, PlayingScene.Player.transform.parent, false);
        Engine.Step();
        special.archer.shot(300, 30, Vector3.zero);
        Assert.False(special.archer.isShootable());

        var bot = PlayingScene.Bot;
        // updateType(true) moves the bot's archer to layer 8.
        bot.GetComponentInParent<StickmanUpdater>().updateType(true);
        Assert.Equal(8, bot.archer.gameObject.layer);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void TheStartGeneratorHoldsTheRigStillInItsPoseAndDeathLetsItFallApartOnItsHinges()
    {
        PlayingScene.Load();
        var bot = PlayingScene.Bot;
        Collider2D head = PlayingScene.Part(bot, "head"), body = PlayingScene.Part(bot, "body");
        Transform headPart = head.transform.parent, archer = bot.archer.transform;
        Assert.IsType<CapsuleCollider2D>(head);
        // The generator's rig ignores collisions between head and body, keeps its bodies
        // kinematic, and leaves hinges off.
        Assert.True(Physics2D.GetIgnoreCollision(head, body));
        Assert.Equal(RigidbodyType2D.Kinematic, head.attachedRigidbody.bodyType);
        Assert.False(headPart.GetComponent<HingeJoint2D>().enabled);
        Vector3 pose = headPart.localPosition;
        headPart.localPosition += new Vector3(5, 5);
        // applyAspect("normal") puts a displaced part back at its pose.
        Assert.True(bot.archer.startGenerator.applyAspect("normal"));
        Assert.Equal(pose, headPart.localPosition);

        Vector3 at = headPart.position;
        // After death the head stays parented to the archer at the same world position, turns
        // dynamic, and has exactly one enabled hinge joined to the body.
        bot.health.addHealth(-1000);
        Engine.Step();
        Assert.Same(archer, headPart.parent);
        Assert.Equal(at, headPart.position);
        Assert.Equal(RigidbodyType2D.Dynamic, head.attachedRigidbody.bodyType);
        var hinge = headPart.GetComponents<HingeJoint2D>().Single();
        Assert.True(hinge.enabled);
        Assert.Same(body.attachedRigidbody, hinge.connectedBody);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void ARigWithoutGeneratorGetsItsBodiesAndHingesFromTheJointedStickmanWhenItDies()
    {
        PlayingScene.Load(withGenerator: false);
        var bot = PlayingScene.Bot;
        Collider2D head = PlayingScene.Part(bot, "head"), body = PlayingScene.Part(bot, "body");
        Assert.True(Physics2D.GetIgnoreCollision(head, body));
        // Without a generator, death adds the bodies and joints: the head gets mass 0.5 and a
        // hinge to the pelvis.
        bot.health.addHealth(-1000);
        Transform headPart = bot.archer.transform.Find("Head_HHH");
        Assert.Equal(0.5f, headPart.GetComponent<Rigidbody2D>().mass);
        Assert.Same(bot.archer.transform.Find("Pelvis_BBB").GetComponent<Rigidbody2D>(), headPart.GetComponent<HingeJoint2D>().connectedBody);
        Assert.Empty(Engine.exceptions);
    }
}
