/*
 * Number image styles, numbered in order from WHITE as 0.
 */
using UnityEngine;

public enum NUMBER_IMAGE
{
    WHITE = 0,
    BLACK,
    RED,
    RED2,

    GREED,
    ITALIC,
}
