/*
 * Plays background music, sound effects and voices from clips looked up by name. Init fills the
 * clip dictionaries from the inspector lists, and asset bundles can add more; each Play method
 * refills from the local lists when its dictionary is empty. BGM uses one AudioSource that can
 * fade out through a stored coroutine, while SE and VOICE each draw from a pool of up to ten
 * AudioSources added to this GameObject on demand. Levels and mutes come from SoundVolume, which
 * is loaded in Init. Init must run before other calls because it creates the sources and
 * dictionaries.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PrideTor;

/// <summary>
/// Current levels and mute flags, applied to a source when it starts playing or when one of the Set
/// methods is called.
/// </summary>
[System.Serializable]
public class SoundVolume
{
    public float BGM = 1;
    public float SE = 1;
    public float VOICE = 1;
    public bool muteBGM = false;
    public bool muteSE = false;
    public bool muteVOICE = false;
    public void Init()
    {
        // Loads saved levels under bgmVol, seVol and voiceVol, with defaults of 0.6, 0.9 and 1.
        // Mute flags are not loaded and are reset to false.
        BGM = EncryptedPlayerPrefs.GetFloat("bgmVol", 0.6f);
        SE = EncryptedPlayerPrefs.GetFloat("seVol", 0.9f);
        VOICE = EncryptedPlayerPrefs.GetFloat("voiceVol", 1f);
        muteSE = false;
        muteBGM = false;
        muteVOICE = false;
    }
}

public class SoundManager : SingletonMonoBehaviour<SoundManager>
{
    /// <summary>
    /// ローカルに保持しているBGMの情報
    /// </summary>
    [SerializeField] private List<AudioClip> localRetentionBGM;

    /// <summary>
    /// ローカルに保持しているSEの情報
    /// </summary>
    [SerializeField] private List<AudioClip> localRetentionSE;

    /// <summary>
    /// ローカルに保持しているVOICEの情報
    /// </summary>
    [SerializeField] private List<AudioClip> localRetentionVOICE;

    /// <summary>
    /// サウンドの音量を変更するためのデータ
    /// </summary>
    public SoundVolume soundVolume = new SoundVolume();

    /// <summary>
    /// キーを音声名、音声データを保持しているDictionary（BGM）
    /// </summary>
    Dictionary<string, AudioClip> audioClipDictionaryForBGM;

    /// <summary>
    /// キーを音声名、音声データを保持しているDictionary（SE）
    /// </summary>
    Dictionary<string, AudioClip> audioClipDictionaryForSE;

    /// <summary>
    /// キーを音声名、音声データを保持しているDictionary（VOICE）
    /// </summary>
    Dictionary<string, AudioClip> audioClipDictionaryForVOICE;

    /// <summary>
    /// BGM用のAudioSource
    /// </summary>
    AudioSource audioSourceForBGM;

    /// <summary>
    /// SE用のAudioSource
    /// </summary>
    List<AudioSource> audioSourceForSE;

    /// <summary>
    /// VOICE用のAudioSource
    /// </summary>
    List<AudioSource> audioSourceForVOICE;

    //SEの最大同時再生数
    private int maxSE = 10;

    //VOICEの最大同時再生数
    private int maxVOICE = 10;

    //フェードに使用する時間
    private float fadeTime = 0.5f;

    //BGMのフェードコルーチン
    private Coroutine bgmFadeOutCoroutine;

    //オーディオクリップを辞書に入れるメソッド
    private System.Action<Dictionary<string, AudioClip>, AudioClip> AddClipDictionary = (Dictionary<string, AudioClip> dictionary, AudioClip audioClip) =>
    {
        // Keys each clip by its name. A later clip with the same name replaces the earlier one, so
        // asset bundle clips override local clips that share a name.
        dictionary[audioClip.name] = audioClip;
    };

    /// <summary>
    /// 初期化処理
    /// </summary>

    public void Init()
    {
        //シングルトンなのに自分以外なら消す
        if (this != SoundManager.Instance)
        {
            // Destroys only this component, not its GameObject, and skips all setup.
            Destroy(this);
            return;
        }
        //有効なAudioListenerが無ければ追加する
        if (FindObjectsOfType(typeof(AudioListener)).All((obj) => !((AudioListener)obj).enabled))
        {
            // A listener is added when no AudioListener is enabled, including when none exist at
            // all, because All over an empty set returns true.
            gameObject.AddComponent<AudioListener>();
        }

        // The single BGM source; SE and VOICE sources are added later, only when needed.
        audioSourceForBGM = gameObject.AddComponent<AudioSource>();

        audioSourceForSE = new List<AudioSource>();

        audioSourceForVOICE = new List<AudioSource>();


        audioClipDictionaryForBGM = new Dictionary<string, AudioClip>();

        audioClipDictionaryForSE = new Dictionary<string, AudioClip>();

        audioClipDictionaryForVOICE = new Dictionary<string, AudioClip>();

        // The dictionaries must exist before they are filled. Levels are loaded last, and each
        // source picks them up only when it plays.
        Init_AudioClipDictionary();

        soundVolume.Init();

    }

    /// <summary>
    /// 辞書達を初期化する
    /// </summary>
    private void Init_AudioClipDictionary()
    {
        //ローカルに保持している音声ファイルを扱えるようにする
        localRetentionBGM.ForEach((bgm) =>
        {
            // Running this again after ClearAll restores only these inspector clips.
            AddClipDictionary(audioClipDictionaryForBGM, bgm);
        });

        localRetentionSE.ForEach((se) =>
        {
            AddClipDictionary(audioClipDictionaryForSE, se);
        });

        localRetentionVOICE.ForEach((voice) =>
        {
            AddClipDictionary(audioClipDictionaryForVOICE, voice);
        });
    }

    /// <summary>
    /// アセットバンドルからサウンドを追加してくる
    /// </summary>
    public void AddSoundsFromAssetBundle()
    {
        //BGMのデータが存在するなら
        List<AudioClip> bgms = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataListFromAssetBundle<AudioClip>("bgm");
        // A null result leaves that category's dictionary unchanged.
        if (bgms != null)
        {
            bgms.ForEach((bgm) =>
            {
                AddClipDictionary(audioClipDictionaryForBGM, bgm);
            });
        }

        //SEのデータが存在するなら
        List<AudioClip> ses = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataListFromAssetBundle<AudioClip>("se");
        if (ses != null)
        {
            ses.ForEach((se) =>
            {
                AddClipDictionary(audioClipDictionaryForSE, se);
            });
        }

        //VOICEのデータが存在するなら
        List<AudioClip> voices = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataListFromAssetBundle<AudioClip>("voice");
        if (voices != null)
        {
            voices.ForEach((voice) =>
            {
                AddClipDictionary(audioClipDictionaryForVOICE, voice);
            });
        }
    }

    /// <summary>
    /// 指定されたBGMを再生する
    /// </summary>
    /// <param name='someSoundName'>再生するBGMの名前</param>
    /// <param name='someDelay'>再生の遅延時間</param>
    /// <param name='someLoopFlag'>ループ再生するかどうか</param>
    public void PlayBGM(string someSoundName, float someDelay = 0.0f, bool someLoopFlag = false)
    {
        // An empty dictionary, as after ClearAll, is refilled from the local lists before playing.
        // The dictionary must not be null, so Init has to have run first.
        if (audioClipDictionaryForBGM.Count == 0)
        {
            Init_AudioClipDictionary();
            StartPlayBGM(someSoundName, someDelay, someLoopFlag);
        }
        else
        {
            StartPlayBGM(someSoundName, someDelay, someLoopFlag);
        }
    }

    /// <summary>
    /// BGMを再生を開始するメソッド
    /// </summary>
    private void StartPlayBGM(string someSoundName, float someDelay, bool someLoopFlag)
    {
        // Unknown names are logged and ignored.
        if (!audioClipDictionaryForBGM.ContainsKey(someSoundName))
        {
            Debug.Log("SoundManager : StartPlayBGM : " + someSoundName + " : Not Found");
            return;
        }
        // Requesting the clip that is already assigned does nothing, so a looping track is not
        // restarted. This check comes before the fade is cancelled, so a clip that is fading out
        // keeps fading.
        if (audioSourceForBGM.clip == audioClipDictionaryForBGM[someSoundName])
        {
            return;
        }
        //存在するならコルーチンを止める
        if (bgmFadeOutCoroutine != null)
        {
            // Cancelling a fade leaves the volume it had reached; BgmVolumSet below restores the
            // configured level.
            StopCoroutine(bgmFadeOutCoroutine);
            bgmFadeOutCoroutine = null;
        }

        audioSourceForBGM.Stop();

        audioSourceForBGM.loop = someLoopFlag;

        BgmVolumSet(audioSourceForBGM);

        audioSourceForBGM.clip = audioClipDictionaryForBGM[someSoundName];

        audioSourceForBGM.volume = soundVolume.BGM;

        // The delay is in seconds.
        audioSourceForBGM.PlayDelayed(someDelay);
    }

    /// <summary>
    /// true fades out over fadeTime (0.5 s) and then clears the clip; false stops and clears at
    /// once. The fade handle is kept so that a new StartPlayBGM can cancel it.
    /// </summary>
    public void StopBGM(bool someStopType = true)
    {
        if (someStopType)
        {
            bgmFadeOutCoroutine = StartCoroutine(Fadeout(audioSourceForBGM, fadeTime));
        }
        else
        {
            audioSourceForBGM.Stop();
            audioSourceForBGM.clip = null;
        }
    }

    /// <summary>
    /// BGMの音量を設定する
    /// </summary>
    /// <param name="audioSource"></param>
    public void BgmVolumSet(AudioSource audioSource)
    {
        audioSource.mute = soundVolume.muteBGM;
        audioSource.volume = soundVolume.BGM;
    }

    /// <summary>
    /// 現在使われているBGMの音量を設定する
    /// </summary>
    public void BgmVolumSet()
    {
        // Does nothing while no BGM clip is assigned. SE and VOICE sources are not updated by this
        // method.
        if (audioSourceForBGM.clip == null)
        {
            return;
        }
        audioSourceForBGM.mute = soundVolume.muteBGM;
        audioSourceForBGM.volume = soundVolume.BGM;
    }

    /// <summary>
    /// 指定した効果音を再生する
    /// </summary>
    /// <param name='someSoundName'>再生したい効果音の名前</param>
    /// <param name='someDelay'>再生の遅延時間</param>
    /// <param name='someLoopFlag'>ループ再生するかどうか</param>
    public void PlaySE(string someSoundName, float someDelay = 0.0f, bool someLoopFlag = false)
    {
        if (audioClipDictionaryForSE.Count == 0)
        {
            Init_AudioClipDictionary();
            StartPlaySE(someSoundName, someDelay, someLoopFlag);
        }
        else
        {
            StartPlaySE(someSoundName, someDelay, someLoopFlag);
        }
    }

    private void StartPlaySE(string someSoundName, float someDelay, bool someLoopFlag)
    {
        if (!audioClipDictionaryForSE.ContainsKey(someSoundName))
        {
            Debug.Log("SoundManager : StartPlaySE : " + someSoundName + " : Not Found");
            return;
        }
        // Reuses the first idle source. A new source is added only when all existing ones are
        // busy, up to maxSE (10).
        AudioSource seAudioSource = audioSourceForSE.FirstOrDefault(sound => !sound.isPlaying);
        if (seAudioSource == null)
        {
            // When all 10 sources are playing, the request is dropped instead of interrupting one
            // of them.
            if (audioSourceForSE.Count >= maxSE)
            {
                Debug.Log("SoundManager : StartPlaySE : SE AudioSource Is Full");
                return;
            }
            seAudioSource = gameObject.AddComponent<AudioSource>();
            audioSourceForSE.Add(seAudioSource);
        }

        seAudioSource.loop = someLoopFlag;
        SeVolumSet(seAudioSource);
        seAudioSource.clip = audioClipDictionaryForSE[someSoundName];
        seAudioSource.PlayDelayed(someDelay);
    }

    public void StopSE()
    {
        // Stops every pooled source but keeps them for reuse.
        audioSourceForSE.ForEach(sound => sound.Stop());
    }

    /// <summary>
    /// SEの音量を設定する
    /// </summary>
    /// <param name="audioSource"></param>
    public void SeVolumSet(AudioSource audioSource)
    {
        audioSource.mute = soundVolume.muteSE;
        audioSource.volume = soundVolume.SE;
    }

    /// <summary>
    /// 指定したVOICEを再生する
    /// </summary>
    /// <param name='someSoundName'>再生したいVOICEの名前</param>
    /// <param name='someDelay'>再生の遅延時間</param>
    /// <param name='someLoopFlag'>ループ再生するかどうか</param>
    public void PlayVOICE(string someSoundName, float someDelay = 0.0f, bool someLoopFlag = false)
    {
        if (audioClipDictionaryForVOICE.Count == 0)
        {
            Init_AudioClipDictionary();
            StartPlayVOICE(someSoundName, someDelay, someLoopFlag);
        }
        else
        {
            StartPlayVOICE(someSoundName, someDelay, someLoopFlag);
        }
    }

    private void StartPlayVOICE(string someSoundName, float someDelay = 0.0f, bool someLoopFlag = false)
    {
        if (!audioClipDictionaryForVOICE.ContainsKey(someSoundName))
        {
            Debug.Log("SoundManager : StartPlayVOICE : " + someSoundName + " : Not Found");
            return;
        }
        // Same pooling as SE: reuse an idle source, otherwise add one up to maxVOICE (10),
        // otherwise drop the request.
        AudioSource voiceAudioSource = audioSourceForVOICE.FirstOrDefault(sound => !sound.isPlaying);
        if (voiceAudioSource == null)
        {
            if (audioSourceForVOICE.Count >= maxVOICE)
            {
                Debug.Log("SoundManager : StartPlayVOICE : VOICE AudioSource Is Full");
                return;
            }
            voiceAudioSource = gameObject.AddComponent<AudioSource>();
            audioSourceForVOICE.Add(voiceAudioSource);
        }

        voiceAudioSource.loop = someLoopFlag;
        VoiceVolumSet(voiceAudioSource);
        voiceAudioSource.clip = audioClipDictionaryForVOICE[someSoundName];
        voiceAudioSource.PlayDelayed(someDelay);
    }

    public void StopVOICE()
    {
        // Stops every voice source but keeps them pooled.
        audioSourceForVOICE.ForEach(sound => sound.Stop());
    }

    /// <summary>
    /// VOICEの音量を設定する
    /// </summary>
    /// <param name="audioSource"></param>
    public void VoiceVolumSet(AudioSource audioSource)
    {
        audioSource.mute = soundVolume.muteVOICE;
        audioSource.volume = soundVolume.VOICE;
    }

    /// <summary>
    /// 再生中かどうか
    /// </summary>
    /// <param name="someSoundName"></param>
    /// <returns></returns>
    public bool IsVoicePlaying(string someSoundName)
    {
        try
        {


            // Find returns the first pooled source whose clip has this name, or null. Reading
            // isPlaying on null throws, and the catch turns that into false; a source with a null
            // clip also ends here.
            return audioSourceForVOICE.Find((data) =>
            {
                return data.clip.name == someSoundName;
            }).isPlaying;

        }
        catch (System.Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Returns the clip length in seconds for a known voice name, or 0 when the name is unknown.
    /// </summary>
    public float getPlayTimeVice(string name)
    {
        if (audioClipDictionaryForVOICE.ContainsKey(name))
        {
            return audioClipDictionaryForVOICE[name].length;
        }
        else
        {
            return 0;
        }
    }


    private IEnumerator Fadeout(AudioSource audioSource, float duration)
    {
        // With no clip assigned there is nothing to fade, and the volume is left untouched.
        if (audioSource.clip == null)
        {
            yield break;
        }
        float countTime = 0f;
        float waitTime = 0.02f;
        float firstVol = audioSource.volume;

        while (duration > countTime)
        {
            // Elapsed time grows by Time.fixedDeltaTime each step while each step waits 0.02 s.
            // For example, with fixedDeltaTime 0.02 and duration 0.5, the volume reaches 0 after
            // 25 steps.
            countTime += Time.fixedDeltaTime;
            audioSource.volume = Mathf.Lerp(firstVol, 0f, countTime / duration);
            yield return new WaitForSeconds(waitTime);
        }
        audioSource.Stop();
        // Clearing the clip lets StartPlayBGM's same-clip check pass on the next request.
        audioSource.clip = null;
    }

    /// <summary>
    /// Swaps in empty dictionaries. The next Play call refills them from the local lists only, so
    /// asset bundle clips need AddSoundsFromAssetBundle again; sources that are already playing
    /// keep their clips.
    /// </summary>
    public void ClearAll()
    {
        audioClipDictionaryForBGM = new Dictionary<string, AudioClip>();
        audioClipDictionaryForSE = new Dictionary<string, AudioClip>();
        audioClipDictionaryForVOICE = new Dictionary<string, AudioClip>();
    }

}
