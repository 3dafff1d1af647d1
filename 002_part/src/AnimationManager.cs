using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 自定义动画时传递的参数
/// </summary>
public class AnimationCallBackParam
{
	public int intParam1 = 0;
	public int intParam2 = 0;
	public string stringParam1 = "";
	public string stringParam2 = "";
	public float floatParam1 = 0;
	public float floatParam2 = 0;
	public bool boolParam1 = false;
	public bool boolParam2 = false;
	public object objParam1 = null;
};

/// <summary>
/// 全局帧动画管理类（像素图）
/// </summary>
public class AnimationManager : MonoBehaviour
{
	/// <summary>实例</summary>
	private static AnimationManager Instance;

	/// <summary>动画集合</summary>
	Dictionary<string, GUIAnimation> animationDict = new Dictionary<string, GUIAnimation>();

	/// <summary>
	/// 得到动画管理实例
	/// </summary>
	/// <returns>动画管理实例</returns>
	public static AnimationManager GetInstance()
	{
		// Lazily resolves the singleton: reuses an existing "__AnimationManager" object and
		// component if present, otherwise creates them, so repeated calls never add a second
		// manager.
		if (Instance == null)
		{
			GameObject aniObj = GameObject.Find("__AnimationManager");
			if (aniObj == null)
			{
				aniObj = new GameObject();
				aniObj.name = "__AnimationManager";
			}

			AnimationManager t = aniObj.GetComponent<AnimationManager>();
			if (t == null)
			{
                Instance = aniObj.AddComponent<AnimationManager>();
			}
			else
			{
				Instance = t;
			}
		}

		return Instance;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// 更新动画
		foreach (KeyValuePair<string, GUIAnimation> pair in animationDict)
		{
			// Every animation is updated first; finished ones are removed in a second pass because
			// removing from the dictionary while enumerating it would throw.
			GUIAnimation anim = pair.Value;
			anim.Update();
		}

		// 移除已经完成的动画
		List<string> keys = new List<string>(animationDict.Keys);
		// Iterates over a copied key list so Remove is allowed; state 5 marks an animation as
		// finished and due for removal.
		foreach (string key in keys)
		{
			if (animationDict[key].state == 5)
			{
				animationDict.Remove(key);
			}
		}
	}

	void OnGUI()
	{
		// Fixed GUI depth so all frame animations draw at the same layer relative to other OnGUI
		// scripts.
		GUI.depth = 90;

		foreach (KeyValuePair<string, GUIAnimation> pair in animationDict)
		{
			GUIAnimation anim = pair.Value;
			anim.OnGUI();
		}
	}

	/// <summary>
	/// 创建指定名字和参数的动画
	/// </summary>
	/// <param name="name">动画名字</param>
	/// <param name="guiSkin">动画样式皮肤(可以为空)</param>
	/// <param name="t_style">动画样式名(为空则采用指定图片)</param>
	/// <param name="columns">动画列数</param>
	/// <param name="rows">动画行数</param>
	/// <param name="interval">更新时间间隔</param>
	/// <param name="callback">动画播完摧毁或结束播放时调用的回调(可以为空)</param>
	public void CreateAnimation(string name, GUISkin guiSkin, string t_style,
		int columns, int rows, float interval,
		GUIAnimation.AnimationFinishedCallback callback)
	{
		// The style is looked up only when a skin is given; a null skin is allowed by the parameter note.
		GUIStyle t_Style = guiSkin != null ? guiSkin.GetStyle(t_style) : null;

		// 图片为空,则立即结束
		if (guiSkin != null && (t_Style == null || t_Style.normal.background == null))
			return;

		// 动画创建并初始化
		GUIAnimation anim = new GUIAnimation();
		anim.Init(name, guiSkin, t_style, columns, rows, interval, callback);

		// A second animation with the same name replaces the first rather than failing, so names
		// act as unique handles.
		if (animationDict.ContainsKey(name))
		{
			animationDict[name] = anim;
		}
		else
		{
			animationDict.Add(name, anim);
		}
	}

	/// <summary>
	/// 指定动画继续播放,延用原来的位置参数
	/// </summary>
	/// <param name="name">动画名称</param>
	/// <param name="beginPos">动画起点</param>
	/// <param name="loopCount">动画循环次数</param>
	/// <returns>成功返回true</returns>
	public bool StartAnimation(string name, Vector2 beginPos, int loopCount)
	{
		// Begin and end positions are the same, so the animation plays in place; it calls back and
		// is removed when finished.
		return StartAnimation(name, beginPos, beginPos, loopCount, false, true, true);
	}

	/// <summary>
	/// 指定动画继续播放,延用原来的相隔距离
	/// </summary>
	/// <param name="name">动画名称</param>
	/// <param name="beginPos">动画起点</param>
	/// <param name="endPos">动画终点</param>
	/// <param name="loopCount">动画循环次数</param>
	/// <returns>成功返回true</returns>
	public bool StartAnimation(string name, Vector2 beginPos, Vector2 endPos, int loopCount)
	{
		return StartAnimation(name, beginPos, endPos, loopCount, false, true, true);
	}

	/// <summary>
	/// 指定动画继续播放
	/// </summary>
	/// <param name="name">动画名称</param>
	/// <param name="beginPos">动画起点</param>
	/// <param name="endPos">动画终点</param>
	/// <param name="totalCount">动画循环总次数</param>
	/// <param name="forever">运行到底是否调用回调</param>
	/// <param name="endCall">动画完成是否调用回调</param>
	/// <param name="endRemove">结束后是否删除</param>
	/// <returns>成功返回true</returns>
	public bool StartAnimation(string name, Vector2 beginPos, Vector2 endPos,
	int totalCount, bool forever, bool endCall, bool endRemove)
	{
		// Matches on the animation's own name field rather than the dictionary key; returns false
		// when nothing matches, so callers must check the result.
		foreach (KeyValuePair<string, GUIAnimation> pair in animationDict)
		{
			GUIAnimation anim = pair.Value;
			if (anim.name == name)
			{
				anim.Start(beginPos, endPos, totalCount, forever, endCall, endRemove);
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// 停止动画
	/// </summary>
	public bool StopAnimation(string name)
	{
		return StopAnimation(name, true, true);
	}

	/// <summary>
	/// 停止动画
	/// </summary>
	public bool StopAnimation(string name, bool endCall, bool endRemove)
	{
		// Returns false when no animation has this name; the default overload both calls back and
		// removes.
		foreach (KeyValuePair<string, GUIAnimation> pair in animationDict)
		{
			GUIAnimation anim = pair.Value;
			if (anim.name == name)
			{
				anim.Stop(endCall, endRemove);
				return true;
			}
		}

		return false;
	}
};
