/*
 * Plays music on one AudioSource and effects on four more, all on a lazily created singleton
 * object, and loads clips through ResourceManager on demand. Loaded clips are cached by name in
 * two dictionaries, where a null value marks a failed load. Lobby assets share these dictionaries
 * under a "__lobby__"-prefixed key. A play call either starts a cached clip at once or requests a
 * load, and OnSoundLoaded starts the clip when it arrives. Update polls to repeat clips, fire
 * music callbacks and advance the queue, and RegistSound preloads clips listed in an XML file.
 */
using System.Collections.Generic;
using System.Xml;
using System;
using System.Text;
using UnityEngine;

/// <summary>
/// Tracks one playback request. currentCount rises each time the clip starts, and playback repeats
/// until it reaches loopCount; for music, a loopCount of -1 repeats without end.
/// </summary>
public class AudioConfig
{
	public int loopCount;
	public int currentCount;
	public string audioName;
	public SOUNDCALLBACK callBack;
	public AudioConfig(string name, int loop, SOUNDCALLBACK callfunc)
	{
		audioName = name;
		currentCount = 0;
		loopCount = loop;
		callBack = callfunc;
	}
}
public class SoundController : MonoBehaviour
{
	private bool m_bPaused = false;
	private bool m_bIsMusicPlaying = false;
	/// <summary>
	/// Busy flag per effect channel, indexed like g_cEffectAudio and m_curEffect; a set flag on a
	/// stopped source means the clip just ended, which Update handles.
	/// </summary>
	private bool[] m_bIsEffectPlaying = new bool[MAX_EFFECT_NUM];
	private const int MAX_EFFECT_NUM = 4;
	private Dictionary<string, AudioClip> m_dicAudiosMusic = new Dictionary<string, AudioClip>();
	private Dictionary<string, AudioClip> m_dicAudiosEffect = new Dictionary<string, AudioClip>();
	/// <summary>
	/// Time of the first PlayEffect request for an effect that is not yet loaded; OnSoundLoaded
	/// plays the effect only if the load finished within one second of it.
	/// </summary>
	private Dictionary<string, float> m_dicEffectRequestTm = new Dictionary<string, float>();
	/// <summary>
	/// Music waiting to play in order; Update takes the head once no current music remains.
	/// </summary>
	private List<AudioConfig> m_queueMusic = new List<AudioConfig>();
	private AudioConfig m_curMusic = null;
	private AudioConfig[] m_curEffect = null;
	public static SoundController g_pSelf = null;
	private static string LOBBY_STRING_PREFIX = "__lobby__";
	public static AudioSource g_cMusicAudio;
	public static AudioSource[] g_cEffectAudio;

	private float m_fLastCheckTime = 0.0f;

	/// <summary>
	/// The first call builds the object, a 2D music source, MAX_EFFECT_NUM effect sources and
	/// placeholder configs. The volume and play methods use these statics and m_curEffect, so this
	/// must run first.
	/// </summary>
	public static SoundController Instance()
	{
		if(g_pSelf == null) {
			GameObject pRoot = new GameObject("SoundController");
			g_pSelf = pRoot.AddComponent<SoundController>();
			g_cMusicAudio = pRoot.AddComponent<AudioSource>();
			g_cMusicAudio.panLevel = 0.0f;
			g_cMusicAudio.loop = false;
			g_cEffectAudio = new AudioSource[MAX_EFFECT_NUM];
			g_pSelf.m_curEffect = new AudioConfig[MAX_EFFECT_NUM];
			for(int i = 0; i < MAX_EFFECT_NUM; ++i) {
				g_cEffectAudio[i] = pRoot.AddComponent<AudioSource>();
				g_cEffectAudio[i].panLevel = 0.0f;
				g_cEffectAudio[i].loop = false;
				g_pSelf.m_curEffect[i] = new AudioConfig("", 0, null);
			}
		}
		return g_pSelf;
	}
	
	public void SetMusicVolume(float vol)
	{
		// Takes a 0–100 scale: 150 clamps to 100 and gives volume 1.0, while 40 gives 0.4.
		if(vol > 100.0f) vol = 100.0f;
		if(vol < 0.0f) vol = 0.0f;
		g_cMusicAudio.volume = vol / 100.0f;
	}
	
	public void SetEffectVolume(float vol)
	{
		if(vol > 100.0f) vol = 100.0f;
		if(vol < 0.0f) vol = 0.0f;
		for(int i = 0; i < MAX_EFFECT_NUM; ++i) {
			g_cEffectAudio[i].volume = vol / 100.0f;
		}
	}
	
	/// <summary>
	/// Appends to the queue without interrupting current music, and loads only if the name is
	/// neither cached nor failed; boolParam1 true tells OnSoundLoaded that the clip is music.
	/// </summary>
	public void PlayMusicQueued(string name, int loop, SOUNDCALLBACK call)
	{
		AudioConfig ac = new AudioConfig(name, loop, call);
		m_queueMusic.Add(ac);
		if(!m_dicAudiosMusic.ContainsKey(name)) {
			Parameter param = new Parameter();
			param.stringParam = name;
			param.boolParam1 = true;
			param.intParam1 = loop;
			ResourceManager.Instance().LoadAssets(name, param, OnSoundLoaded, 2);
		}
	}
	
	public void PlayLobbyMusicQueued(string name, int loop, SOUNDCALLBACK call)
	{
		// The cache key carries the lobby prefix while the loader receives the bare name, so the
		// callback stores the clip under the prefixed key taken from param.
		string _name = LOBBY_STRING_PREFIX + name;
		AudioConfig ac = new AudioConfig(_name, loop, call);
		m_queueMusic.Add(ac);
		if(!m_dicAudiosMusic.ContainsKey(_name)) {
			Parameter param = new Parameter();
			param.stringParam = _name;
			param.boolParam1 = true;
			param.intParam1 = loop;
			ResourceManager.Instance().LoadLobbyAssets(name, param, OnSoundLoaded, 2, true);
		}
	}
	
	public void PlayMusicQueued(string name, int loop)
	{
		PlayMusicQueued(name, loop, null);
	}
	
	/// <summary>
	/// Does nothing if the clip has not arrived yet, so callers can retry later. Each start raises
	/// currentCount, which Update compares with loopCount.
	/// </summary>
	private void _playMusic(AudioConfig config)
	{
		if(m_dicAudiosMusic.ContainsKey(config.audioName)) {
			if(m_dicAudiosMusic[config.audioName] == null) {
				Logger.Log("play music name=" + config.audioName + " failed, maybe load failed.");
				return;
			}
			m_bIsMusicPlaying = true;
			m_bPaused = false;
			config.currentCount++;
			g_cMusicAudio.Stop();
			g_cMusicAudio.clip = m_dicAudiosMusic[config.audioName];
			g_cMusicAudio.Play();
			m_curMusic = config;
		}
	}
	
	/// <summary>
	/// Returns the lowest idle channel, or -1 when all four are busy.
	/// </summary>
	private int _getFreeEffectCell()
	{
		int cell = 0;
		for(int i = 0; i < MAX_EFFECT_NUM; ++i) {
			if(m_bIsEffectPlaying[i] == false) {
				cell = i;
				return cell;
			}
		}
		return -1;
	}
	
	private void _playEffect(AudioConfig config)
	{
		if(m_dicAudiosEffect.ContainsKey(config.audioName)) {
			if(m_dicAudiosEffect[config.audioName] == null) {
				Logger.Log("play effect name=" + config.audioName + " failed, maybe load failed.");
				return;
			}
			config.currentCount++;
			int index = _getFreeEffectCell();
			// When every channel is busy, the last one is taken over and whatever it was playing
			// is cut off.
			if(index == -1) index = MAX_EFFECT_NUM - 1;
			m_bIsEffectPlaying[index] = true;
			g_cEffectAudio[index].Stop();
			g_cEffectAudio[index].clip = m_dicAudiosEffect[config.audioName];
			g_cEffectAudio[index].Play();
			m_curEffect[index] = config;
		}
	}
	
	public void PauseMusic()
	{
		if(m_bIsMusicPlaying) {
			m_bPaused = true;
			g_cMusicAudio.Pause();
		}
	}
	
	public void ContinuePlay()
	{
		if(m_bPaused) {
			m_bPaused = false;
			g_cMusicAudio.Play();
		}
	}
	
	public void PlayMusic(string name, int loop)
	{
		PlayMusic(name, loop, null);
	}
	
	public void PlayMusic(string name, int loop, SOUNDCALLBACK call)
	{
		// The new track replaces both the queue and the current music.
		m_queueMusic.Clear();
		AudioConfig config = new AudioConfig(name, loop, call);
		if(m_dicAudiosMusic.ContainsKey(name)) {
			_playMusic(config);
		} else {
			// Setting m_curMusic before the load lets OnSoundLoaded start this track when its clip
			// arrives, unless a newer request has replaced it.
			g_cMusicAudio.Stop();
			m_curMusic = config;
			Parameter param = new Parameter();
			param.stringParam = name;
			param.boolParam1 = true;
			param.intParam1 = loop;
			ResourceManager.Instance().LoadAssets(name, param, OnSoundLoaded, 2, true);
		}
	}
	
	public void PlayLobbyMusic(string name, int loop, SOUNDCALLBACK call)
	{
		m_queueMusic.Clear();
		string _name = LOBBY_STRING_PREFIX + name;
		AudioConfig config = new AudioConfig(_name, loop, call);
		if(m_dicAudiosMusic.ContainsKey(_name)) {
			_playMusic(config);
		} else {
			g_cMusicAudio.Stop();
			m_curMusic = config;
			Parameter param = new Parameter();
			param.stringParam = _name;
			param.boolParam1 = true;
			param.intParam1 = loop;
			ResourceManager.Instance().LoadLobbyAssets(name, param, OnSoundLoaded, 2, true);
		}	
	}
	
	public void PlayEffect(string name, int loop = 1)
	{
		if(m_dicAudiosEffect.ContainsKey(name)) {
			AudioConfig config = new AudioConfig(name, loop, null);
			_playEffect(config);
		} else {
			// Only the first request's time is kept, so repeated requests during a slow load don't
			// extend the one-second window.
			if(!m_dicEffectRequestTm.ContainsKey(name)) {
				m_dicEffectRequestTm.Add(name, Time.realtimeSinceStartup);
			}
			Parameter param = new Parameter();
			param.stringParam = name;
			param.boolParam1 = false;
			param.intParam1 = loop;
			ResourceManager.Instance().LoadAssets(name, param, OnSoundLoaded, 2, true);
		}
	}
	
	public void StopEffect()
	{
		for(int i = 0; i < MAX_EFFECT_NUM; ++i) {
			if (m_bIsEffectPlaying[i]) {
				g_cEffectAudio[i].Stop();
				m_bIsEffectPlaying[i] = false;
				m_curEffect[i].audioName = "";
			}
		}
	}
	
	public void PlayLobbyEffect(string name, int loop)
	{
		string _name = LOBBY_STRING_PREFIX + name;
		if(m_dicAudiosEffect.ContainsKey(_name)) {
			AudioConfig config = new AudioConfig(_name, loop, null);
			_playEffect(config);
		} else {
			if(!m_dicEffectRequestTm.ContainsKey(_name)) {
				m_dicEffectRequestTm.Add(_name, Time.realtimeSinceStartup);
			}
			Parameter param = new Parameter();
			param.stringParam = _name;
			param.boolParam1 = false;
			param.intParam1 = loop;
			ResourceManager.Instance().LoadLobbyAssets(name, param, OnSoundLoaded, 2, true);
		}	
	}
	
	/// <summary>
	/// boolParam1 tells music (true) from effect (false). A failed load still stores a null entry,
	/// so later play calls log and skip instead of loading again. Returns true in every path.
	/// </summary>
	public bool OnSoundLoaded(IResource res, Parameter param)
	{
		res.m_bCached = false;
		if(res.m_bIsError) {
			Logger.Log("load sound error (" + param.stringParam + ")!");	
			if(param.boolParam1 == false) {
				if(!m_dicAudiosEffect.ContainsKey(param.stringParam)) {
					m_dicAudiosEffect.Add(param.stringParam, null);
				}
			} else {
				if(!m_dicAudiosMusic.ContainsKey(param.stringParam)) {
					m_dicAudiosMusic.Add(param.stringParam, null);	
				}
			}
			return true;
		}
		AudioClip sound = (AudioClip)UnityEngine.Object.Instantiate(res.assetBundle.mainAsset);
		if(param.boolParam1) { // is music
			if(!m_dicAudiosMusic.ContainsKey(param.stringParam)) {
				m_dicAudiosMusic.Add(param.stringParam, sound);
			}
			// Starts the clip only if it is still the current request, music is not paused and
			// loops remain; a loopCount of -1 always qualifies.
			if(m_curMusic != null && m_curMusic.audioName == param.stringParam && m_bPaused == false) {
				if(m_curMusic.loopCount == -1 || m_curMusic.currentCount < m_curMusic.loopCount) {
					_playMusic(m_curMusic);
				}
			}
		} else {
			if(!m_dicAudiosEffect.ContainsKey(param.stringParam)) {
				m_dicAudiosEffect.Add(param.stringParam, sound);
			}
			if(m_dicEffectRequestTm.ContainsKey(param.stringParam)) {
				float tm = m_dicEffectRequestTm[param.stringParam];
				m_dicEffectRequestTm.Remove(param.stringParam);
				// Calls PlayEffect again, which now finds the cached clip; an effect requested at
				// 10.0 s and loaded at 11.5 s is dropped.
				if(Time.realtimeSinceStartup - tm <= 1.0f) {
					PlayEffect(param.stringParam, param.intParam1);
				}
			}
		}
		return true;
	}
	
	 void Update()
	{
		// Runs the checks at most once every 0.2 seconds of game time.
		if(Time.time - m_fLastCheckTime < 0.2f) return;
		m_fLastCheckTime = Time.time;

		if((m_bIsMusicPlaying || m_queueMusic.Count != 0) && !m_bPaused && !g_cMusicAudio.isPlaying) {
			// Music has stopped. With loop 2, the first start makes currentCount 1 and is
			// restarted below; the second start makes it 2, and the next stop ends here.
			if(m_curMusic == null || (m_curMusic.loopCount != -1 && m_curMusic.currentCount >= m_curMusic.loopCount)) {
				if(m_curMusic != null) {
					// m_curMusic is cleared before the callback, so the callback may start new
					// music; queued music starts on a later check at the earliest.
					AudioConfig config = m_curMusic;
					m_curMusic = null;
					Logger.Log("Music callback: " + config.audioName);
					if(config.callBack != null) {
						config.callBack(config.audioName);
					}
				} else {
					// The head of the queue becomes current. If its clip is still loading,
					// _playMusic does nothing and the branch below retries on each check while
					// loops remain.
					if(m_queueMusic.Count != 0) {
						m_curMusic = m_queueMusic[0];
						m_queueMusic.RemoveAt(0);
						_playMusic(m_curMusic);
					}
				}
			} else if(m_curMusic != null) {
				_playMusic(m_curMusic);
			}
		}
		for (int i = 0; i < MAX_EFFECT_NUM; ++i) {
			if (m_bIsEffectPlaying[i] && !g_cEffectAudio[i].isPlaying) {
				// Effects repeat by restarting the same source: loop 3 plays three times, because
				// _playEffect sets currentCount to 1 and each restart adds one until it reaches 3.
				if (m_curEffect[i].currentCount >= m_curEffect[i].loopCount) {
					g_cEffectAudio[i].Stop();
					m_bIsEffectPlaying[i] = false;
					m_curEffect[i].audioName = "";
				} else {
					g_cEffectAudio[i].Stop();
					g_cEffectAudio[i].Play();
					m_curEffect[i].currentCount++;
				}
			}
		}
	}
	
	
	/**sound register**/
	
	private Dictionary<string, Parameter> m_dicRegistMusic = new Dictionary<string, Parameter>();
	/// <summary>
	/// Config entries whose clips haven't finished loading, keyed like the clip caches; an entry is
	/// removed on success and stays on failure.
	/// </summary>
	private Dictionary<string, Parameter> m_dicRegistEffect = new Dictionary<string, Parameter>();
	
	public void RegistSound(string xmlFileName, bool isLobbyRes)
	{
		Parameter param = new Parameter();
		param.boolParam1 = isLobbyRes;
		param.stringParam = xmlFileName;
		if(!isLobbyRes) {
			ResourceManager.Instance().LoadAssets(xmlFileName, param, OnConfigLoaded, 2, true);
		} else {
			ResourceManager.Instance().LoadLobbyAssets(xmlFileName, param, OnConfigLoaded, 2, true);	
		}
	}
	
	private bool OnConfigLoaded(IResource res, Parameter param)
	{
		res.m_bCached = false;
		if(res.m_bIsError) {
			Logger.Log("load sound config file error.("+param.stringParam+")");
			return true;
		}
		try {
			string text = Encoding.UTF8.GetString(res.bytes);
			XmlDocument doc = new XmlDocument();
			// Turns off resolution of external entities and DTDs while the config is parsed.
			doc.XmlResolver = null;
			doc.LoadXml(text);
			// Expects a root element named root with optional effect and background children, each
			// child carrying name and path attributes.
			XmlNode root = doc.SelectSingleNode("root");
			if(root == null) return true;			
			// register effects
			XmlNode effectNode = root.SelectSingleNode("effect");
			if(effectNode != null) {
				foreach(XmlElement el in effectNode.SelectNodes("*")) {
					Parameter par = new Parameter();
					// Here boolParam1 true means effect, the opposite of its meaning in
					// OnSoundLoaded; OnRegistSoundLoaded reads it this way.
					par.boolParam1 = true;
					par.stringParam1 = el.GetAttribute("path");
					if(param.boolParam1) {
						par.stringParam = LOBBY_STRING_PREFIX + el.GetAttribute("name");
						if(!m_dicRegistEffect.ContainsKey(par.stringParam)) {
							m_dicRegistEffect.Add(par.stringParam, par);	
						}
						ResourceManager.Instance().LoadLobbyAssets(par.stringParam1, par, OnRegistSoundLoaded, 2, true);
					} else {
						par.stringParam = el.GetAttribute("name");
						if(!m_dicRegistEffect.ContainsKey(par.stringParam)) {
							m_dicRegistEffect.Add(par.stringParam, par);	
						}
						ResourceManager.Instance().LoadAssets(par.stringParam1, par, OnRegistSoundLoaded, 2, true);
					}
				}
			}
			// register backgrounds(musics)
			XmlNode backgroundNode = root.SelectSingleNode("background");
			if(backgroundNode != null) {
				foreach(XmlElement el in backgroundNode.SelectNodes("*")) {
					Parameter par = new Parameter();
					par.boolParam1 = false;
					par.stringParam1 = el.GetAttribute("path");
					string sImportant = el.GetAttribute("important");
					// Priority defaults to 2 and is clamped to 0..2: "5" gives 2 and "-1" gives 0.
					// An unparsable value such as "x" gives 0, because TryParse sets its out value
					// to 0 on failure.
					int importantLevel = 2;
					if(sImportant != null && sImportant != "") {
						if(int.TryParse(sImportant, out importantLevel)) {
							if(importantLevel < 0) importantLevel = 0; else if(importantLevel > 2) importantLevel = 2;
						}
					}
					if(param.boolParam1) {
						par.stringParam = LOBBY_STRING_PREFIX + el.GetAttribute("name");
						if(!m_dicRegistMusic.ContainsKey(par.stringParam)) {
							m_dicRegistMusic.Add(par.stringParam, par);	
						}
						ResourceManager.Instance().LoadLobbyAssets(par.stringParam1, par, OnRegistSoundLoaded, importantLevel, true);
					} else {
						par.stringParam = el.GetAttribute("name");
						if(!m_dicRegistMusic.ContainsKey(par.stringParam)) {
							m_dicRegistMusic.Add(par.stringParam, par);	
						}
						ResourceManager.Instance().LoadAssets(par.stringParam1, par, OnRegistSoundLoaded, importantLevel, true);
					}
				}
			}
		} catch(Exception e) {
			Logger.Log("parse sound config error: " + e.Message);
			return true;
		}
		return true;
	}
	
	/// <summary>
	/// Caches clips for config entries and for LoadSound, with boolParam1 true meaning effect;
	/// existing entries are never overwritten, so the first clip stored for a name is kept.
	/// </summary>
	private bool OnRegistSoundLoaded(IResource res, Parameter param)
	{
		res.m_bCached = false;
		if(res.m_bIsError) {
			Logger.Log("load sound file from config error("+param.stringParam1+" name="+param.stringParam+")");
			if(param.boolParam1) {
				if(!m_dicAudiosEffect.ContainsKey(param.stringParam)) {
					m_dicAudiosEffect.Add(param.stringParam, null);
				}
			} else {
				if(!m_dicAudiosMusic.ContainsKey(param.stringParam)) {
					m_dicAudiosMusic.Add(param.stringParam, null);
				}
			}
			return true;
		}
		if(param.boolParam1) {
			AudioClip sound = (AudioClip)UnityEngine.Object.Instantiate(res.assetBundle.mainAsset);
			if(!m_dicAudiosEffect.ContainsKey(param.stringParam)) {
				m_dicAudiosEffect.Add(param.stringParam, sound);
			}
			if(m_dicRegistEffect.ContainsKey(param.stringParam)) {
				m_dicRegistEffect.Remove(param.stringParam);
			}
		} else {
			AudioClip sound = (AudioClip)UnityEngine.Object.Instantiate(res.assetBundle.mainAsset);
			if(!m_dicAudiosMusic.ContainsKey(param.stringParam)) {
				m_dicAudiosMusic.Add(param.stringParam, sound);
			}
			if(m_dicRegistMusic.ContainsKey(param.stringParam)) {
				m_dicRegistMusic.Remove(param.stringParam);
			}
		}
		return true;
	}
	
	/// <summary>
	/// Also true when the load failed, since a failure leaves a null entry; IsMusicLoadFailed tells
	/// the two apart.
	/// </summary>
	public bool IsMusicLoaded(string name, bool isLobby)
	{
		if(isLobby) {
			if(m_dicAudiosMusic.ContainsKey(LOBBY_STRING_PREFIX + name)) return true;
			else return false;
		} else {
			if(m_dicAudiosMusic.ContainsKey(name)) return true;
			else return false;
		}
	}
	
	public bool IsMusicLoadFailed(string name, bool isLobby)
	{
		if(isLobby) {
			if(m_dicAudiosMusic.ContainsKey(LOBBY_STRING_PREFIX + name) && m_dicAudiosMusic[LOBBY_STRING_PREFIX + name] == null) return true;
			else return false;
		} else {
			if(m_dicAudiosMusic.ContainsKey(name) && m_dicAudiosMusic[name] == null) return true;
			else return false;
		}
	}
	
	public bool IsEffectLoaded(string name, bool isLobby)
	{
		if(isLobby) {
			if(m_dicAudiosEffect.ContainsKey(LOBBY_STRING_PREFIX + name)) return true;
			else return false;
		} else {
			if(m_dicAudiosEffect.ContainsKey(name)) return true;
			else return false;
		}
	}
	
	public bool IsEffectLoadFailed(string name, bool isLobby)
	{
		if(isLobby) {
			if(m_dicAudiosEffect.ContainsKey(LOBBY_STRING_PREFIX + name) && m_dicAudiosEffect[LOBBY_STRING_PREFIX + name] == null) return true;
			else return false;
		} else {
			if(m_dicAudiosEffect.ContainsKey(name) && m_dicAudiosEffect[name] == null) return true;
			else return false;
		}
	}
	
	/// <summary>
	/// Preloads one clip without playing it, returning at once if the name is cached or failed. The
	/// prefixed name is the cache key, while the loader gets the original name kept in _name.
	/// </summary>
	public void LoadSound(string name, int important, bool bEffect, bool bLobby)
	{
		string _name = name;
		if(bLobby) {
			name = LOBBY_STRING_PREFIX + name;
		}
		if(bEffect) {
			if(m_dicAudiosEffect.ContainsKey(name)) return;
		} else {
			if(m_dicAudiosMusic.ContainsKey(name)) return;
		}
		Parameter param = new Parameter();
		param.stringParam = name;
		param.boolParam1 = bEffect;
		if(bLobby) {
			ResourceManager.Instance().LoadLobbyAssets(_name, param, OnRegistSoundLoaded, important, true);
		} else {
			ResourceManager.Instance().LoadAssets(_name, param, OnRegistSoundLoaded, important, true);
		}
	}
}
