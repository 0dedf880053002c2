/*
 * Menu screen exposing one public animated back button field.
 */
using UnityEngine;

public class AchievementsScreen : PolarBowlerMenuScreen {

    public FPLUIAnimatedButton backButton;
}
