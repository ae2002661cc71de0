/*
 * Counts player actions by event type and reports the running totals through
 * OnlineLogger.EventLog. Each type has its own counter field, and taps are reported only once per
 * block of DIVIDE. The counters live only in this object's fields.
 */
using UnityEngine;
using ScottGarland;

public class SectionData
{
    /// <summary>
    /// Number of taps per reported block.
    /// </summary>
    public const int DIVIDE = 200;
    public int _touch = 0;
    public int _calc_touch = 0;
    public int _dialog_nor = 0;
    public int _dialog_ad = 0;
    public int _dialog_music = 0;
    public int _entered_shop = 0;
    public int _screen_shot = 0;
    public int _screen_share = 0;
    public int _fly_mode = 0;
    public int _note_play = 0;
    public int _bgm_change = 0;
    public int _seed_play = 0;
    public int _skill1_use = 0;
    public int _skill2_use = 0;
    public int _skill3_use = 0;
    public int _skill4_use = 0;
    /// <summary>
    /// value1 and value2 are not read; nothing is logged while count stays 0.
    /// </summary>
    public void CheckSectionData(Logger.EVENT_TYPE type, int value1, BigInteger value2 = null)
    {
        int count = 0;
        switch (type)
        {
            case Logger.EVENT_TYPE.TAP_COUNT:
                ++_touch;
                // On the 200th tap, _touch reaches 200, _calc_touch becomes 1, _touch falls back
                // to 0, and 200 is logged. The 400th tap logs 400, and the taps in between log
                // nothing.
                if (_touch >= DIVIDE)
                {
                    ++_calc_touch;
                    _touch -= DIVIDE;

                    count = _calc_touch * DIVIDE;
                }
                break;
            case Logger.EVENT_TYPE.SEED_USING:
                // Pre-increment makes the first use log 1.
                count = ++_seed_play;
                break;
            case Logger.EVENT_TYPE.PLAY_NOTE_COUNT:
                count = ++_note_play;
                break;
            case Logger.EVENT_TYPE.CLOUD_USE:
                count = ++_skill1_use;
                break;
            case Logger.EVENT_TYPE.WATERHOLE_USE:
                count = ++_skill2_use;
                break;
            case Logger.EVENT_TYPE.RAIN_USE:
                count = ++_skill3_use;
                break;
            case Logger.EVENT_TYPE.WIND_USE:
                count = ++_skill4_use;
                break;
            case Logger.EVENT_TYPE.BGM_CHANGE:
                count = ++_bgm_change;
                break;
            case Logger.EVENT_TYPE.SCREEN_SHOT_MODE:
                count = ++_screen_shot;
                break;
            case Logger.EVENT_TYPE.SCREEN_SHOT_SHARE:
                count = ++_screen_share;
                break;
            case Logger.EVENT_TYPE.FLY_MODE:
                count = ++_fly_mode;
                break;
            case Logger.EVENT_TYPE.ENTERED_SHOP:
                count = ++_entered_shop;
                break;
            case Logger.EVENT_TYPE.TAP_DIALOG_NOR:
                count = ++_dialog_nor;
                break;
            case Logger.EVENT_TYPE.TAP_DIALOG_AD:
                count = ++_dialog_ad;
                break;
            case Logger.EVENT_TYPE.TAP_DIALOG_MUSIC:
                count = ++_dialog_music;
                break;
        }
        // Event types without a case leave count at 0 and are never logged.
        if (count > 0)
        {
            OnlineLogger.EventLog(type.ToString(), count);
        }
    }
}
