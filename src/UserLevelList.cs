/// <summary>
/// Turns the saved total EXP into a player level, using a table of 200 levels built on first use.
/// Level 0 starts at 0 EXP and each later level needs 1000 more, so level i covers totals from
/// 1000·i up to just below 1000·(i+1). GetLevel scans for the band holding the total. Each level
/// also has RewardReceived, a boolean preference keyed by its index and created on first read.
/// </summary>
public static class UserLevelList
{
    public static GameLongPreference EXP = new GameLongPreference("EXP", 0);
    static Level[] _Levels;
    static Level[] Levels
    {
        get
        {
            if (_Levels == null)
            {
                _Levels = new Level[200];
                _Levels[0] = new Level() { EXP = 0 };
                for (int i = 1; i < _Levels.Length; i++)
                {
                    _Levels[i] = new Level() { EXP = 1000 };
                }

                long TotalStartEXP = 0;
                for (int i = 0; i < _Levels.Length; i++)
                {

                    _Levels[i].Index = i;
                    TotalStartEXP += _Levels[i].EXP;
                    _Levels[i].TotalStartEXP = TotalStartEXP;

                    if (i < _Levels.Length - 1)
                    {
                        // A level's end is its start plus the next level's EXP, so ToNextEXP is
                        // the width of this level's band.
                        _Levels[i].TotalEndEXP = _Levels[i].TotalStartEXP + _Levels[i + 1].EXP;
                        _Levels[i].ToNextEXP = _Levels[i + 1].EXP;
                    }
                    else
                    {
                        // The last level starts at 199000 with an empty band, so totals from there
                        // up reach it only through the fallback in GetLevel.
                        _Levels[i].TotalEndEXP = _Levels[i].TotalStartEXP;
                        _Levels[i].ToNextEXP = 0;
                    }
                }
                // Level 0 has its RewardReceived preference set to true each time the table is
                // built.
                _Levels[0].RewardReceived.value = true;
            }

            return _Levels;
        }
    }

    public class Level
    {
        public int Index;
        public int EXP;
        public int ToNextEXP;
        public long TotalStartEXP;
        public long TotalEndEXP;
        GameBooleanPreference _RewardReceived;
        public GameBooleanPreference RewardReceived
        {
            get
            {
                if (_RewardReceived == null)
                {
                    _RewardReceived = new GameBooleanPreference("ULR" + Index, false);
                }
                return _RewardReceived;
            }
        }

        public int GetLevelEXP()
        {
            // EXP earned within this level; for example, 500 at a total of 2500.
            return (int)(UserLevelList.EXP.value - TotalStartEXP);
        }
    }

    public static Level GetLevel()
    {
        return GetLevel(EXP.value);
    }

    public static Level GetLevel(long EXP)
    {
        for (int i = 0; i < Levels.Length; i++)
        {
            if (EXP >= Levels[i].TotalStartEXP && EXP < Levels[i].TotalEndEXP)
            {
                return Levels[i];
            }
        }
        // Any total outside every band, including 199000 and above, returns the last level.
        return Levels[Levels.Length - 1];
    }
}
