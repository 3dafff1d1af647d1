/*
 * Scene base that raises background loading priority while a scene loads, restores it to low when
 * loaded, and reports progress and completion to the shared LevelLoader.
 */
using UnityEngine;

public class BaseSceneManager : MonoBehaviour{	
	//init
	protected virtual  void OnBaseSceneLoaded(string name)
	{
		Application.backgroundLoadingPriority = ThreadPriority.Low;
		LevelLoader loader = LevelLoader.Instance();
		if( loader!=null )
		{
			loader.FinishLoadScene(name);
			// Stays false when no LevelLoader instance exists, so IsInited reports false.
			m_bInited = true;
		}
	}
	
	protected virtual void OnBaseSceneBeginLoading()
	{
		Application.backgroundLoadingPriority = ThreadPriority.High;
	}
	
	
	public bool IsInited()
	{
		return m_bInited;
	}
	
	protected void AddProgress(float pro)
	{
		if( pro<0 )
			pro = 0;
		else if( pro>1)
			pro = 1;
		
		LevelLoader loader = LevelLoader.Instance();
		if( loader!=null )
		{
			// The clamped value is added to current progress, so 0.25 on 0.5 gives 0.75; the sum
			// itself is unclamped.
			loader.SetProgress(pro+loader.GetProgress());
		}
	}
	
	protected bool m_bInited = false;	
};
