/*
 * Dialog kinds as single-bit flags that can be combined with OR; DLG_END uses bit 7.
 */
using System;

[Flags]
public enum DialogType
{
    DLG_END = 1 << 7,
    DLG_INFO = 1 << 0,
    DLG_WARNING = 1 << 1,
    DLG_ERROR = 1 << 2,
    DLG_TIMEOUT = 1 << 3,
    DLG_ERROR_VERSION = 1 << 4,
    DLG_ROOM_LIST = 1 << 5
}
