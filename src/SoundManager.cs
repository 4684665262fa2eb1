/*
 * Persistent singleton for audio. Sound effects come from the "SE" resources folder, are
 * registered with AudioCenter at Start, and are played by name while SE is enabled. Background
 * music uses up to maxBGM AudioSource components added to this object, reused by clip name, with
 * the oldest removed when the limit is passed. One fade at a time, in or out, is tracked through
 * fadeSource and shared timing fields advanced in Update, and EndFade finishes or drops it before
 * another starts. The enable flags come from stored settings and are also set by the settings
 * screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>サウンド全般を管理するスクリプト</summary>
public class SoundManager : SingletonMonoBehaviour<SoundManager> {
    private const string Path = "";     // SE,BGMのパス

    /// <summary>
    /// Exceeding this count in AddBGM destroys the oldest source; with 2, adding a third clip
    /// removes the first.
    /// </summary>
    public int maxBGM = 2;  // 最大同時再生BGM数

    public List<AudioSource> sourcesBGM;    // BGMのAudioSource
    
    public SaveManager saveManager;     // セーブデータ管理

    /// <summary>
    /// The one source being faded; time, fadeTime and initVolume below belong to it.
    /// </summary>
    private AudioSource fadeSource;     // サウンド

    // 音量管理
    private bool isFadeIn;      // フェードインするかどうか
    private bool isFadeOut;     // フェードアウトするかどうか
    private float time;         // 経過時間
    private float fadeTime;     // フェードインアウトにかかる時間
    /// <summary>
    /// Target volume of a fade-in and starting volume of a fade-out; the source is set back to it
    /// when a fade ends.
    /// </summary>
    private float initVolume;   // 大きさの上限

    /// <summary>
    /// Maps each SE name to the id that AudioCenter.loadSound returned.
    /// </summary>
    private Dictionary<string, int> sounds;     // SEの名前と登録番号

    public bool isBGM = true;   // BGMを再生させるかどうか
    public bool isSE = true;    // SEを再生させるかどうか
    public bool isVibrate = true;   // 振動させるかどうか

    public List<BGMData> soundDataList = new List<BGMData>();   // 前のシーンで再生していたBGMのリスト

    // インスタンスチェック
    public void Awake(){
        // Declares its own Awake in place of the base one. When another instance already exists,
        // it removes only this component, not its GameObject.
        if (this != Instance){
            Destroy(this);
            return;
        }

        // Survives scene loads, so BGM sources and registered sounds carry over.
        DontDestroyOnLoad(gameObject);

        sourcesBGM = new List<AudioSource>();
        sounds = new Dictionary<string, int>();
    }

    private void Start(){
        // 音量設定の読み込み
        Settings();

        // サウンドのロード
        Load();
    }

    /// <summary>ロード</summary>
    private void Load(){
        foreach (Object obj in Resources.LoadAll("SE")){
            string name = obj.name;
            // Dictionary.Add throws on a repeated name, so SE resource names must be unique.
            sounds.Add(name, AudioCenter.loadSound(name));
        }

        FadeManager.Instance.Fade(1.5f, 0f, "ffffff");
    }

    /// <summary>設定</summary>
    public void Settings(){
        SettingsData data = saveManager.LoadSettingsData();
        isBGM = data.isBGM;
        isSE = data.isSE;
        isVibrate = data.isVibrate;
    }

    private void Update(){
        // 音量を上げる(フェードイン)
        if (isFadeIn){
            time += Time.deltaTime;
            // Volume rises linearly: with fadeTime 2 and initVolume 0.8, it is 0.4 after 1 second.
            fadeSource.volume = time / fadeTime * initVolume;

            // フェードインが終わった時
            if (time >= fadeTime){
                fadeSource.volume = initVolume;
                isFadeIn = false;
                time = 0;
            }
        }

        // 音量を減らす(フェードアウト)
        if (isFadeOut){
            time += Time.deltaTime;
            // Example: fadeTime 2, initVolume 1 and time 0.5 give a volume of 0.75.
            fadeSource.volume = (float)(1.0 - time / fadeTime) * initVolume;

            // フェードアウトが終わった時
            if (time >= fadeTime){
                // Volume is restored after stopping, so a later Play starts at the pre-fade level.
                fadeSource.volume = initVolume;
                isFadeOut = false;
                fadeSource.Stop();
                time = 0;
            }
        }
    }

    /// <summary>今再生しているBGMのリストを返す</summary>
    /// <returns>今再生しているBGMの全リスト</returns>
    public List<BGMData> GetSoundDataList()
    {
        List<BGMData> playingList = new List<BGMData>();
        for (int i = 0; i < sourcesBGM.Count; i++)
        {
            // 再生中のサウンド以外はスキップ
            if (!sourcesBGM[i].isPlaying)
            {
                continue;
            }

            // Only sources that are playing are listed, each tagged with the active scene name,
            // its clip name, volume and loop flag.
            playingList.Add(new BGMData(SceneManager.GetActiveScene().name, sourcesBGM[i].clip.name, sourcesBGM[i].volume, sourcesBGM[i].loop));
        }

        return playingList;
    }

    /// <summary>効果音再生</summary>
    public void PlaySE(string name){
        if(!isSE) return;

        AudioCenter.playSound(sounds[name]);
    }

    /// <summary>BGMを追加する</summary>
    private void AddBGM(string name, bool isPlay, bool isLoop)
    {
        // 既に追加済みの場合は何もしない
        for (int i = 0; i < sourcesBGM.Count; i++)
        {
            // Names are matched against clip names, so a name already present returns without
            // changing loop or starting playback.
            if (sourcesBGM[i].clip.name == name)
            {
                return;
            }
        }

        sourcesBGM.Add(gameObject.AddComponent<AudioSource>());
        AudioClip clip = (AudioClip)Resources.Load("BGM/" + name);

        AudioSource source = sourcesBGM[sourcesBGM.Count - 1];
        source.clip = clip;
        source.playOnAwake = false;
        source.loop = isLoop;

        // 再生時
        if (isPlay)
        {
            // With BGM disabled, the clip still plays, but at volume 0.
            if(!isBGM){
                source.volume = 0;
            }else{
                source.volume = 1;
            }
            source.Play();
        }

        // The new source is last in the list, so the oldest is the one removed. A fade running on
        // it is ended first, so that fadeSource does not refer to a destroyed component.
        if (sourcesBGM.Count > maxBGM)
        {
            if (sourcesBGM[0] == fadeSource) EndFade(null);
            Destroy(sourcesBGM[0]);
            sourcesBGM.RemoveAt(0);
        }
    }

    /// <summary>BGM再生</summary>
    public void PlayBGM(string name, bool isLoop)
    {
        // 前に再生していた場合なら再生
        for (int i = 0; i < sourcesBGM.Count; i++)
        {
            AudioSource source = sourcesBGM[i];
            if (source.clip.name == name)
            {
                source.loop = isLoop;
                if(!isBGM){
                    source.volume = 0;
                }else{
                    source.volume = 1;
                }
                // A clip that is already playing is not restarted; only its loop flag and volume
                // are updated.
                if(!source.isPlaying) source.Play();
                return;
            }
        }

        AddBGM(name, true, isLoop);
    }

    /// <summary>フェード付きBGM再生</summary>
    public void PlayFadeBGM(string name, bool isLoop, bool isFadeIn, float fadeTime, float volume)
    {
        for (int i = 0; i < sourcesBGM.Count; i++)
        {
            AudioSource source = sourcesBGM[i];
            if (source.clip.name == name)
            {
                // Any fade on a different source is finished first; a fade already running on this
                // source is dropped and restarted.
                EndFade(source);
                fadeSource = source;
                fadeSource.loop = isLoop;
                // With BGM off, no fade is set up and the source plays at volume 0. With isFadeIn
                // false, the volume is left as it is.
                if(isBGM){
                    // フェード代入
                    this.isFadeIn = isFadeIn;
                    this.fadeTime = fadeTime;
                    initVolume = volume;
                }else{
                    fadeSource.volume = 0;
                }
                fadeSource.Play();
                return;
            }
        }

        // まだ追加されていない場合
        AddBGM(name, false, isLoop);
        PlayFadeBGM(name, isLoop, isFadeIn, fadeTime, volume);
    }

    /// <summary>音楽停止</summary>
    public void Stop(string name)
    {
        for (int i = 0; i < sourcesBGM.Count; i++)
        {
            AudioSource source = sourcesBGM[i];
            if (source.clip.name == name)
            {
                source.Stop();
                return;
            }
        }

    }

    /// <summary>フェード付き音楽停止</summary>
    public void Stop(string name, bool isFadeOut, float fadeTime)
    {
        for (int i = 0; i < sourcesBGM.Count; i++)
        {
            AudioSource source = sourcesBGM[i];
            if (source.clip.name == name)
            {
                EndFade(source);
                fadeSource = source;
                // フェード代入
                this.isFadeOut = isFadeOut;
                this.fadeTime = fadeTime;
                // A fade-out starts from the current volume; when isFadeOut is false, the source
                // stops at once.
                initVolume = fadeSource.volume;
                if(!isFadeOut) fadeSource.Stop();
                return;
            }
        }
    }

    /// <summary>途中のフェードを終える(別の音のフェードはその音を仕上げてから)</summary>
    private void EndFade(AudioSource next)
    {
        // Another source's unfinished fade is completed immediately: its volume is set to
        // initVolume, and a fade-out also stops it. For the same source, the flags are only
        // cleared.
        if ((isFadeIn || isFadeOut) && fadeSource != next)
        {
            fadeSource.volume = initVolume;
            if (isFadeOut) fadeSource.Stop();
        }
        isFadeIn = false;
        isFadeOut = false;
        time = 0;
    }

    /// <summary>指定したオブジェクトの音楽停止</summary>
    public void Stop(GameObject go, string name)
    {
        // Searches another object's sources and stops only the first one with a matching clip.
        AudioSource[] sources = go.GetComponents<AudioSource>();

        foreach (AudioSource source in sources)
        {
            if (source.clip.name == name)
            {
                source.Stop();
                break;
            }
        }
    }

    /// <summary>音量変更</summary>
    public void SetVolume(string name, float volume){
        for (int i = 0; i < sourcesBGM.Count; i++){
            AudioSource source = sourcesBGM[i];
            if (source.clip.name == name){
                source.volume = volume;
                return;
            }
        }
    }

    /// <summary>全BGMの音量0</summary>
    public void AllBGMVolume0(){
        // Mutes the sources without stopping them and without changing isBGM.
        for (int i = 0; i < sourcesBGM.Count; i++){
            sourcesBGM[i].volume = 0;
        }
    }

    /// <summary>全BGMの音量1</summary>
    public void AllBGMVolume1(){
        for (int i = 0; i < sourcesBGM.Count; i++)
        {
            sourcesBGM[i].volume = 1;
        }
    }

        /// <summary>全BGM停止</summary>
    public void StopAllBGM(){
        // Stops the sources but keeps them in the list, so PlayBGM can reuse them.
        for (int i = 0; i < sourcesBGM.Count; i++)
        {
            sourcesBGM[i].Stop();
        }
    }
}
