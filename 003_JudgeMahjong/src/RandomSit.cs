using UnityEngine;

public class RandomSit : MonoBehaviour 
{
	string[] _animNames  = {"sit_down_stand01","sit_down_stand02","sit_down_stand03"};
	Transform _base; 
	float timer;
	float wait;

    void Start () 
    {
		// 메쉬를 지닌 오브젝트 찾기
		Transform ret = this.gameObject.GetComponentInChildren<Transform> ();

		// Only direct children are scanned; the one named "base" holds the sitting animations.
		foreach(Transform obj in ret)
		{
			if(obj.gameObject.name == "base")
			{
				this._base = obj;

				for(int i=0; i<_animNames.Length; ++i)
					this._base.gameObject.animation[_animNames[i]].wrapMode = WrapMode.Once;
			}
		}

		//"sit_down_stand01","sit_down_stand02","sit_down_stand03" 중 랜덤 모션 재생
		int index = Random.Range (0, 3);			
		// Start fails if no child named "base" was found.
		_base.animation.Play (_animNames[index]);

		//다음 애니메이션 시작까지 대기시간은 해당 애니메이션의 길이+2~6초
		wait = _base.animation[_animNames[index]].length + Random.Range (2, 7);
		timer = Time.time;

	}
	
	void Update () 
	{
		if(Time.time > timer + wait)
		{
			//"sit_down_stand01","sit_down_stand02","sit_down_stand03" 중 랜덤 모션 재생
			int index = Random.Range (0, 3);			
			_base.animation.Play (_animNames[index]);

			//다음 애니메이션 시작까지 대기시간은 해당 애니메이션의 길이+2~6초
			wait = _base.animation[_animNames[index]].length + Random.Range (2, 7);
			timer = Time.time;
		}
	}
}
