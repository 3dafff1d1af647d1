/*
 * Holds one meld action, its kind plus up to four card objects; TYPE_NULL has the same value,
 * zero, as TYPE_CHI.
 */
using UnityEngine;

public class ActionInfo
{
    public enum ACTION_TYPE
    {
        TYPE_CHI,
        TYPE_PENG,
        TYPE_EXPLICIT_GANG,
        TYPE_HID_GANG,
        TYPE_PENG_GANG,
        TYPE_NULL = TYPE_CHI,
    };

    public ACTION_TYPE at;
    public GameObject[] cards = new GameObject[4];
}
