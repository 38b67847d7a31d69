/*
 * Menu entries numbered from zero; MS_MENU_MAX comes last and equals the entry count.
 */
using UnityEngine;
 
public enum MENU_STATE
{
    MS_TRAINING1 = 0,
    MS_TRAINING2,
    MS_TRAINING3,
    MS_TRAINING4,
    MS_CRYSTALCAVE,
    MS_LIGHTSABERPARTS,
    MS_LIGHTSABERASSEMBLY,
    MS_DROIDARMY,
    MS_DAGOBAH,
    MS_VADER,
    MS_EMPEROR,
    MS_EXIT,
    MS_MENU_MAX

};
