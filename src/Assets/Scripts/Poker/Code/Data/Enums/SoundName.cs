/// <summary>
/// Sound identifiers with explicit numbers that are not contiguous. The integers, not the
/// declaration order, define each value, so existing numbers must stay unchanged when entries are
/// added.
/// </summary>
public enum SoundName
{
    empty = 0,
    camera_shutter = 2,
    card_deal_3 = 5,
    card_deal_6 = 8,
    chip_bet_1 = 17,
    chip_bet_3 = 19,
    chip_bet_4 = 20,
    chip_bet_6 = 22,
    chip_splash_2 = 24,
    click_sound = 30,
    dashboard_song = 31,
    prize_wheel = 35,
    prize_wheel_final = 36,
    slot_timer = 37,
    whoosh_sound = 38,
    your_turn_sound = 40,
    check = 41
}
