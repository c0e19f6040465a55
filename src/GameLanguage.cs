/*
 * Loads localized UI strings from a Resources text asset chosen by the device's system language,
 * and looks them up by ID. The file is read on the first access to gameTexts and cached for the
 * rest of the run. If the language file is missing or empty, English is loaded instead. Each line
 * has the form "name|text" and is parsed once into an array, which lookups scan in order, matching
 * names without regard to case.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GameLanguage
{
    static private GameTexts _gameTexts;
    static private string languageFolder = "Language/";

    static public GameTexts gameTexts
    {
        get
        {
            // Loaded only once, so a change of system language during a run is not picked up.
            if (_gameTexts == null)
            {
                _gameTexts = loadLanguage(Application.systemLanguage);
            }
            return _gameTexts;
        }
    }

    static public string getText(string nameID)
    {
        return gameTexts.getText(nameID);
    }

    static private GameTexts loadLanguage(SystemLanguage language)
    {
        string gameTextString = loadLanguageFile(language);
        if (gameTextString == null || gameTextString.Length == 0)
        {
            gameTextString = loadLanguageFile(SystemLanguage.English);
        }
        GameTexts texts = new GameTexts(gameTextString);
        return texts;
    }

    static private string loadLanguageFile(SystemLanguage language)
    {
        // Three paths are tried in order: the enum's integer value, then the lowercase name, then
        // the exact name; for French these are Language/<number>, Language/french and
        // Language/French.
        TextAsset asset = Resources.Load(languageFolder + ((int)language).ToString(), typeof(TextAsset)) as TextAsset;
        if (asset != null)
        {
            return asset.text;
        }
        asset = Resources.Load(languageFolder + language.ToString().ToLower(), typeof(TextAsset)) as TextAsset;
        if (asset != null)
        {
            return asset.text;
        }
        asset = Resources.Load(languageFolder + language.ToString(), typeof(TextAsset)) as TextAsset;
        if (asset != null)
        {
            return asset.text;
        }
        // An empty result makes loadLanguage fall back to English.
        return string.Empty;
    }

    public class GameTexts
    {
        public string defaultFont;
        [SerializeField] public GameText[] values;
        public GameTexts(string str)
        {
            List<GameText> textList = new List<GameText>();
            // Splitting on both '\r' and '\n' leaves empty entries between CRLF pairs; the length
            // check below skips them.
            string[] lines = str.Split(new char[] { '\r', '\n' });
            foreach (string line in lines)
            {
                if (line.Length > 0)
                {
                    // Fields after the second are ignored, so "Play|Start|x" stores name "Play"
                    // and text "Start"; lines with an empty name or text are dropped.
                    string[] keyValues = line.Split(new char[] { '|' });
                    if (keyValues.Length >= 2)
                    {
                        string name = keyValues[0];
                        string text = keyValues[1];
                        if (name.Length > 0 && text.Length > 0)
                        {
                            // Turns a literal backslash-n in the file into a real line break.
                            text = text.Replace("\\n", "\n");
                            // Font is always null here, so getFont returns null for every parsed
                            // entry.
                            textList.Add(new GameText(null, name, text));
                        }
                    }
                }
            }
            values = textList.ToArray();
        }

        public string getText(string name)
        {
            if (name == string.Empty || name.Length == 0)
            {
                return string.Empty;
            }

            foreach (GameText text in values)
            {
                // On duplicate names, the first entry wins.
                if (text.name.ToLower().Equals(name.ToLower()))
                {
                    return text.text;
                }
            }
            // An unknown ID logs an error and returns empty; UITextLanguageUpdate then keeps the
            // Text's existing content.
            Debug.LogError("Error text at nameID=" + name);
            return string.Empty;
        }

        public string getFont(string name)
        {
            foreach (GameText text in values)
            {
                if (text.name.ToLower().Equals(name.ToLower()))
                {
                    return text.font;
                }
            }
            Debug.LogError("Error FONT at nameID=" + name);
            return string.Empty;
        }
    }

    [Serializable]
    public class GameText
    {
        [SerializeField] public string font;
        [SerializeField] public string name;
        [SerializeField] public string text;

        public GameText(string font, string name, string text)
        {
            this.font = font;
            this.name = name;
            this.text = text;
        }
    }
}
