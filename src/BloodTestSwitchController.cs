using UnityEngine;
using UnityEngine.UI;

public class BloodTestSwitchController : MonoBehaviour
{
    public ParticleSystem particle;

	//测试时控制 0使用粒子效果 1使用特效
	/// <summary>
	/// The type of the blood.
	/// </summary>
	public static GameIntegerPreference BloodType = new GameIntegerPreference("BloodType",0);

	void Awake()
	{
		if(!GamePref.isTest)
		{
			Destroy(this);
			return;
		}
		if(BloodType.value == 0)
		{
			return;
		}
		particle.gameObject.SetActive(false);
	}
}
