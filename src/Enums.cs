/// <summary>
/// Enumerations shared across the game: ball kinds and states, pooled object kinds, sounds, main UI
/// fields, task conditions, ad slots, skin pages and kinds, layers and animation names. Several end
/// in Max, which is one past the last member. For Type_Obj that is 13, not a member count, because
/// Type_Ring1 is set to 10, so the rings are 10 to 12 and no member has 6 to 9. Manager_BackUP
/// loads a pooled effect by its Type_Obj member name, so renaming a member changes the prefab path
/// it loads.
/// </summary>
public enum Type_Ball { Type_Normal, Type_Bomb, Type_Random, Type_Flash, Max }

public enum State_Ball { State_Born, State_Move }

// The save file stores State_Ball values under these names.
public enum Type_BallState { Type_Born, Type_Run }

public enum Type_Obj { Type_Combine, Type_DHit, Type_Collision, Type_Gold, Type_Flash, Type_Random, Type_Ring1 = 10, Type_Ring2, Type_Ring3, Max }

public enum Type_Sound { Sound_Btn, Sound_Born, Sound_Hit, Sound_Combine, Sound_DHit, Sound_Gold, Sound_UnLock, Sound_LvUp, Sound_UIOpen, Sound_OpenRedPackage, Max }

public enum Type_MainUI { Type_Lv, Type_Exp, Type_Gold, Type_Score, Type_TopScore, Type_Bomb, Type_Random, Type_ShotNum, Max }

public enum Type_Condition { Type_TimeLimit, Type_ShotLimit, Type_Combine, Type_DestPower, Type_Col, Type_FlashBall }

public enum Type_AD { AD_LvUP, AD_Bomb, AD_Random, AD_ReLive, AD_RedPackage, AD_CloseThisPackage, AD_N_Skin, AD_T_Skin, AD_V_Skin, AD_S_Skin, Max }

public enum Type_SkinPage { Type_Ball = 0, Type_Table = 1, Type_Trail = 2 }

public enum Skin_Type { Skin_BG = 0, Skin_Table = 1, Skin_VIPBall = 2, Skin_Sence = 3 }

// In the order of Manager_Math.m_Layer.
public enum Layer_Object { Layer_Ball, Layer_Wall, Layer_UI, Layer_Ground, Layer_Wall_1, Max }

public enum Anima_Name { Group_ToLeft, Group_ToRight, Group_RTC, Group_LTC, Group_C, Skin_Open, Skin_Close, DHit_Show, DHit_Hide }
