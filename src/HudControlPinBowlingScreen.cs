/*
 * Subclass of HudControlsScreen that only adds an empty constructor.
 */
using UnityEngine;

public class HudControlPinBowlingScreen : HudControlsScreen 
{
    public HudControlPinBowlingScreen()
    {
    }
}
