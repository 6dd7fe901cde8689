/*
 * String constants for sound clips, written as folder/name paths of the same form that PopView,
 * SecondTools and SoundView pass to AudioManager.PlaySoundEffect, and grouped by screen and level.
 */
using UnityEngine;

public class SoundConfig
{
    //UI
    public const string Sound_Pop_Up_Open = "UI/pop_up_open";
    /// <summary>
    /// Same path as PopView's default closeSoundPath and SoundView.playCloseSound;
    /// Sound_Pop_Up_Open likewise matches the open sound they use.
    /// </summary>
    public const string Sound_Pop_Up_Close = "UI/pop_up_close";
    public const string Sound_ClickBtn = "UI/button";
    public const string Sound_Click = "UI/Click";
    /// <summary>
    /// Shares "UI/shiny" with Sound_Shiny, so both names play the same clip.
    /// </summary>
    public const string Sound_ToolFinish = "UI/shiny";
    public const string Sound_LevelFinish = "UI/magicfinish";
    public const string Sound_LevelFailed = "UI/Menu_FailError09";
    /// <summary>
    /// SecondTools passes this same path as a literal when the tool panel moves.
    /// </summary>
    public const string Sound_RopeSwing = "UI/RopeSwing";
    /// <summary>
    /// Shares "UI/pencil" with Sound_Pencil.
    /// </summary>
    public const string Sound_ToolDoneIcon = "UI/pencil";
    public const string Sound_Heart = "UI/heart";

    /// <summary>
    /// Shares "UI/button36" with Sound_SelectTool; Sound_ClickBtn and Sound_Click are different
    /// files.
    /// </summary>
    public const string Sound_Button = "UI/button36";
    public const string Sound_HdfxPopup = "UI/hd_fx_sys_popup";

    //Tools
    public const string Sound_SelectTool = "UI/button36";
    public const string Sound_Voice27 = "UI/hannah27";
    public const string Sound_Endoscope = "UI/endoscope_nose_pick";
    /// <summary>
    /// Same path as Sound_ToolFinish.
    /// </summary>
    public const string Sound_Shiny = "UI/shiny";
    public const string Sound_UnLock = "UI/KeyUnlock";
    public const string Sound_Cracking = "UI/cracking";
    public const string Sound_MagicWand = "UI/MagicWand";
    /// <summary>
    /// Same path as Sound_ToolDoneIcon.
    /// </summary>
    public const string Sound_Pencil = "UI/pencil";
    public const string Sound_Typing = "UI/typing";

    //voice
    public const string Sound_Amazing = "UI/amazing";
    /// <summary>
    /// The voice praise clips also live in the UI folder, so a group heading does not mean a
    /// separate folder.
    /// </summary>
    public const string Sound_GoodJob = "UI/good_job";
    public const string Sound_Great = "UI/great";
    public const string Sound_Perfect = "UI/perfect";
    public const string Sound_Lovely = "UI/lovely";
    public const string Sound_Cool = "UI/cool";
    public const string Sound_Nice = "UI/Nice";
    public const string Sound_Stunning = "UI/stunning";

    //Home
    public const string Sound_Logohit = "LvHome/logohit";
    /// <summary>
    /// Home screen clips are stored under LvHome.
    /// </summary>
    public const string Sound_Logo = "LvHome/0245logo";
    public const string Sound_HeartBroken = "LvHome/heartbroken";
    public const string Sound_PlayVoice = "LvHome/femaleplaybutton";

    //Story
    public const string Sound_Book = "LvStory/book";
    /// <summary>
    /// Story clips are stored under LvStory, with the three story parts numbered 1 to 3.
    /// </summary>
    public const string Sound_Previously = "LvStory/previouslycheerleader";
    public const string Sound_Story1 = "LvStory/story1";
    public const string Sound_Story2 = "LvStory/story2";
    public const string Sound_Story3 = "LvStory/story3";

    //Map
    public const string Sound_ClickLevel = "UI/hd_fx_sys_itemplus";
    /// <summary>
    /// Map clips: Sound_ClickLevel is in the UI folder, while each level's clip is LvMap/lv1 to lv5
    /// in the order Hospital, Cafe, FreshenUp, Makeup, Cinema.
    /// </summary>
    public const string Sound_Hospital = "LvMap/lv1";
    public const string Sound_Cafe = "LvMap/lv2";
    public const string Sound_FreshenUp = "LvMap/lv3";
    public const string Sound_Makeup = "LvMap/lv4";
    public const string Sound_Cinema = "LvMap/lv5";


    //lv1
    public const string Sound_Lv1Story = "Lv1/lv1story";
    /// <summary>
    /// Level 1 clips are all stored in the Lv1 folder.
    /// </summary>
    public const string Sound_Ouch = "Lv1/ouch";
    public const string Sound_ItHurts = "Lv1/ItHurts";
    public const string Sound_InflateAirPump = "Lv1/inflate_air_pump_6";
    public const string Sound_WhichFruit = "Lv1/whichfruit";
    public const string Sound_MilkTime = "Lv1/milktime";
    public const string Sound_AddWater= "Lv1/drink_use";
    public const string Sound_ClickMachineBtn= "Lv1/Press_keyboard";
    public const string Sound_Stir= "Lv1/blender";
    public const string Sound_DrinkWater= "Lv1/Drink";

    /// <summary>
    /// Character line numbers continue across levels, for example Evelyn1 and 2 here and Evelyn3
    /// and 4 under level 2.
    /// </summary>
    public const string Sound_Haley1 = "Lv1/haley1";
    public const string Sound_Evelyn1 = "Lv1/evelyn1";
    public const string Sound_Jason1 = "Lv1/jason1";
    public const string Sound_Evelyn2 = "Lv1/evelyn2";
    public const string Sound_Jason2 = "Lv1/jason2";

    //lv2
    public const string Sound_Lv2Story= "Lv2/lv2story";
    public const string Sound_RestaurantAmbience = "Lv2/RestaurantAmbience";
    public const string Sound_UnlockGift = "Lv2/unlock_gift";
    /// <summary>
    /// These file names begin with lv1- even though they are stored in the Lv2 folder.
    /// </summary>
    public const string Sound_RightFruit = "Lv2/lv1-16";
    public const string Sound_WrongFruit = "Lv2/lv1-17";
    public const string Sound_WaterSplash = "Lv2/WaterSplash_1";
    public const string Sound_DrinkPick = "Lv2/drink_pick";
    public const string Sound_ScarOintmentUse = "Lv2/scar_ointment_use";
    public const string Sound_ForUs = "Lv2/forus";
    public const string Sound_CleansingmilkPick = "Lv2/cleansingmilk_pick";

    public const string Sound_Haley2 = "Lv2/haley2";
    public const string Sound_Evelyn3 = "Lv2/evelyn3";
    public const string Sound_Jason3 = "Lv2/jason3";
    public const string Sound_Evelyn4 = "Lv2/evelyn4";

    //lv3
    public const string Sound_Lv3Story = "Lv3/lv3story";
    /// <summary>
    /// Listed with level 3 but points into the Lv2 folder.
    /// </summary>
    public const string Sound_CombUse = "Lv2/comb_use";
    public const string Sound_WaterDrop = "Lv3/water_drop";

    public const string Sound_Crying3 = "Lv3/crying3";

    //lv4
    public const string Sound_Lv4Story = "Lv4/lv4story";
    /// <summary>
    /// Level 4 clips are stored under Lv4.
    /// </summary>
    public const string Sound_Sparkling = "Lv4/sparkling";

    public const string Sound_Haley6 = "Lv4/haley6";
    public const string Sound_Haley7= "Lv4/haley7";

    //lv5
    public const string Sound_Lv5Story = "Lv5/lv5story";
    /// <summary>
    /// Level 5 clips are stored under Lv5, mostly with file names written in words.
    /// </summary>
    public const string Sound_OpenAndCloseDoor = "Lv5/Open_and_close_door";
    public const string Sound_ToolsSlideInAndOut = "Lv5/Tools_slide_in_and_out";
    public const string Sound_SpillCornKernal = "Lv5/Spill_corn_kernal";
    public const string Sound_SaltShaker = "Lv5/Salt_shaker";
    public const string Sound_PressBtn = "Lv5/Press_button";
    public const string Sound_PopcornMakerRunning = "Lv5/Popcorn_maker_running";
    public const string Sound_Yummy = "Lv5/yummy";
    public const string Sound_FixIt = "Lv5/fixit";
    public const string Sound_Snoring = "Lv5/snoring";
    public const string Sound_Horn = "Lv5/horn";

    /// <summary>
    /// Haley's numbering continues from Haley6 and 7 under level 4.
    /// </summary>
    public const string Sound_Haley8 = "Lv5/haley8";
    public const string Sound_Haley9 = "Lv5/haley9";
    public const string Sound_Haley10 = "Lv5/haley10";
    public const string Sound_Evelyn5 = "Lv5/evelyn5";
    public const string Sound_Evelyn6 = "Lv5/evelyn6";
    public const string Sound_Jason4 = "Lv5/jason4";
}
