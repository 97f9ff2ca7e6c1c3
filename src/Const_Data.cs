/*
 * Holds game-wide tuning numbers and shared static helpers: random rolls through
 * UnityEngine.Random, button scale-animation presets, a ball display-string table and iTween scale
 * shortcuts. SetConstData must run once before GetCol, BtnDownAnima or BtnUpAnima are used, since
 * those fields stay null until it fills them.
 */
using System.Collections.Generic;
using UnityEngine;

public class Const_Data {
	public static string strVer = "1.0.0";

	public static int MaxSkinType = 3;

	public static int nViewGold = 300;

	public static int InitShotNum = 15;

	public static int Power_MinToMax = 9;

	public static int PowerMaxOffet = 3;

	//升级所需的经验值
	public static int nExpBaseValue = 100;
	public static float fExpValue = 2;

	public static int nLvUp_Gold = 100;
	//每次消除增加的经验值
	public static int nCombinExp = 1;

	public static int nFlashBallValue = 50;

	/// <summary>
	/// Picks one LvUP_Gold entry with equal chance; the int GetRandom excludes its upper bound, so
	/// only indexes 0 to 3 come out.
	/// </summary>
	public static int GetLVUPGold(){
		int value	= GetRandom(0,LvUP_Gold.Length);
		return LvUP_Gold[value];
	}

	public static int[] LvUP_Gold = new int[]{100,200,300,400};

	public static void SetConstData(){
		BallCol				= new string[10];

		BallCol[0]			= "白色";
		BallCol[1]			= "红色";
		BallCol[2]			= "黄色";
		BallCol[3]			= "蓝色";
		BallCol[4]			= "绿色";
		BallCol[5]			= "紫色";
		BallCol[6]			= "淡蓝色";
		BallCol[7]			= "深绿色";
		BallCol[8]			= "深蓝色";
		BallCol[9]			= "橘红色";

		// A press shrinks the button to 0.9; a release grows it to 1.1 and then settles it back to
		// 1, the two release steps kept in list order.
		BtnDownAnima	= new List<ScaleData_Anima>();
		ScaleData_Anima nAnima = new ScaleData_Anima();
		nAnima.fScale		= 0.9f;
		nAnima.fScaleSpeed	= 3;
		nAnima.bAdd			= false;
		BtnDownAnima.Add(nAnima);

		BtnUpAnima		= new List<ScaleData_Anima>();
		nAnima 			= new ScaleData_Anima();
		nAnima.fScale	= 1.1f;
		nAnima.fScaleSpeed = 3;
		nAnima.bAdd		= true;

		BtnUpAnima.Add(nAnima);

		nAnima 			= new ScaleData_Anima();
		nAnima.fScale	= 1;
		nAnima.fScaleSpeed = 2;
		nAnima.bAdd		= false;
		BtnUpAnima.Add(nAnima);
	}

	/// <summary>
	/// Rolls 0 to 99 and compares the roll with nFlashBallValue, so a value of 50 gives 50 of 100
	/// outcomes and 0 never flashes.
	/// </summary>
	public static bool IsFlashBall(){
		int value	= GetRandom(0,100);
		return value < nFlashBallValue;
	}
	public static int GetRandom(int min,int max){
		return Random.Range(min,max);
	}

	/// <summary>
	/// Unlike the int overload, the float range of Random.Range includes max.
	/// </summary>
	public static float GetRandom(float min,float max){
		return Random.Range(min,max);
	}

	private static string[] BallCol;

	public static List<ScaleData_Anima> BtnDownAnima;
	public static List<ScaleData_Anima> BtnUpAnima;

	/// <summary>
	/// ScaleFrom animates from vValue back to the object's current scale, so vValue is the starting
	/// size, not the target.
	/// </summary>
	public static void ScaleToObj(GameObject Target,Vector3 vValue,float fTime,iTween.EaseType ease = iTween.EaseType.easeOutBounce){
		iTween.ScaleFrom(Target,iTween.Hash("x",vValue.x,"y",vValue.y,"z",vValue.z,"easeType",ease.ToString(),"time",fTime));
	}

	public static void ScaleToObj(GameObject Target,Vector3 vValue,float fTime,GameObject EndObj,string strFun,iTween.EaseType ease = iTween.EaseType.easeOutBounce){
		iTween.ScaleFrom(Target,iTween.Hash("x",vValue.x,"y",vValue.y,"z",vValue.z,"easeType",ease.ToString(),"time",fTime,"oncompletetarget",EndObj,"oncomplete",strFun));
	}

	/// <summary>
	/// Unlike the ScaleToObj overloads, this scales toward vValue and then calls strFun on EndObj
	/// when finished.
	/// </summary>
	public static void ScaleToObj_EndCall(GameObject Target,Vector3 vValue,float fTime,GameObject EndObj,string strFun,iTween.EaseType ease = iTween.EaseType.easeInBack){
		iTween.ScaleTo(Target,iTween.Hash("x",vValue.x,"y",vValue.y,"z",vValue.z,"easeType",ease.ToString(),"time",fTime,"oncompletetarget",EndObj,"oncomplete",strFun));
	}

	public static void ScaleToObj(GameObject Target,Vector3 vValue,float fTime,bool isredPackge){
		iTween.ScaleFrom(Target,iTween.Hash("x",vValue.x,"y",vValue.y,"z",vValue.z,"easeType",iTween.EaseType.easeOutExpo.ToString(),"looptype",iTween.LoopType.loop,"time",fTime));
	}

	/// <summary>
	/// Only indexes past the end fall back to slot 0.
	/// </summary>
	public static string GetCol(int Index){
		if(Index > BallCol.Length-1)
			return BallCol[0];

		return BallCol[Index];
	}


}
