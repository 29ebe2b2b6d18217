/*
 * Defines twelve dialog kinds, numbered 0 through 11 in declaration order.
 */
using UnityEngine;

public enum DialogType
{
    PromoteQuit,
    PromotePopup,
    QuitGame,
    Pause,
    Settings,
    YesNo,
    Shop,
    InviteFriends,
    HowtoPlay,
    ExtraWord,
    Win,
    RewardedVideo,
}
