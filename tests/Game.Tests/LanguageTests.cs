/*
 * Checks that UI labels and direct lookups both take their texts from the language data, including
 * a fallback to English and untouched text for unknown keys. Reflection clears GameLanguage's
 * static text cache before and after each test, so every lookup reloads for whatever system
 * language that test has set.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Each test loads the language anew (GameLanguage keeps the loaded texts) and ends on English.</summary>
public class LanguageTests : GameTest, IDisposable
{
    /// <summary>
    /// The private static field is found once. Setting it to null empties the cache, so the next
    /// lookup loads again for the current Application.systemLanguage.
    /// </summary>
    static readonly FieldInfo loaded = typeof(GameLanguage).GetField("_gameTexts", BindingFlags.NonPublic | BindingFlags.Static);

    public LanguageTests() => loaded.SetValue(null, null);

    void IDisposable.Dispose()
    {
        // The language is set back to English before the cache is cleared, so the next test
        // reloads English texts.
        Application.systemLanguage = SystemLanguage.English;
        loaded.SetValue(null, null);
        Dispose();
    }

    static Text Translated(string text, string textID)
    {
        Text label = null;
        // The label is made and given its text ID inside Engine.Build, and its text is read only
        // after that returns.
        Engine.Build(() =>
        {
            label = Scenes.Label(Scenes.Canvas(), "Title", text);
            label.gameObject.AddComponent<UITextLanguageUpdate>().textID = textID;
        });
        return label;
    }

    [Fact]
    public void ATextIsReplacedFromTheLanguageFileWhateverTheKeysCase()
    {
        Assert.Equal("Draw!", Translated("?", "tpgameoverdrawmatchtitle").text);
        Assert.Equal("Best Score", GameLanguage.getText("SSBestScore"));
    }

    [Fact]
    public void AMissingLanguageFallsBackToEnglishAndAMissingKeyKeepsTheText()
    {
        Application.systemLanguage = SystemLanguage.French;
        Assert.Equal("Right player wins!", GameLanguage.getText("TPGameOverRightWinTitle"));
        Assert.Equal("Continue", Translated("Continue", "NoSuchText").text);
        Assert.Empty(Engine.exceptions);
    }
}
