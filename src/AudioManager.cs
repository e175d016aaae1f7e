using UnityEngine;
using DG.Tweening;

/// <summary>
/// Music, normal effects and other effects use separate sources, so one kind does not cut off
/// another. The clip constants are Resources paths.
/// </summary>
public class AudioManager : MonoBehaviour{

    public AudioSource bgAudio;
    public AudioSource normalAudio;
    public AudioSource otherAudio;

    /// <summary>
    /// 背景音乐
    /// </summary>
    public const string clip_bgm = "AudioClip/bg";
    /// <summary>
    /// 按钮点击
    /// </summary>
    public const string clip_button = "AudioClip/Button";
    /// <summary>
    /// 获得星星
    /// </summary>
    public const string clip_star = "AudioClip/Star";
    /// <summary>
    /// 卡片印章
    /// </summary>
    public const string clip_cardStamp = "AudioClip/CardStamp";
    /// <summary>
    /// 卡牌翻出
    /// </summary>
    public const string clip_cardComeIn = "AudioClip/CardComeIn";
    /// <summary>
    /// 金币增加
    /// </summary>
    public const string clip_coin = "AudioClip/Coin";
    /// <summary>
    /// 卡片收集
    /// </summary>
    public const string clip_collect = "AudioClip/Collect";
    /// <summary>
    /// 抽中道具
    /// </summary>
    public const string clip_reward = "AudioClip/Spin";
    /// <summary>
    /// 引导箭头
    /// </summary>
    public const string clip_hint = "AudioClip/Hint";
    /// <summary>
    /// 游戏失败
    /// </summary>
    public const string clip_gameover = "AudioClip/GameOver";
    /// <summary>
    /// 金币增加
    /// </summary>
    public const string clip_singlecoin = "AudioClip/SingleCoin";

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// 播放背景音乐
    /// </summary>
    public void PlayBGM(){
        // Starts only when not already playing, so repeated calls do not restart the track.
        if (null != bgAudio && !bgAudio.isPlaying)
        {
            this.bgAudio.Play();
        }
    }

    /// <summary>
    /// 停止播放背景音乐
    /// </summary>
    public void StopBGM() {
        if (null != bgAudio && bgAudio.isPlaying)
        {
            this.bgAudio.Stop();
        }
    }

    /// <summary>
    /// 播放普通音效
    /// </summary>
    public void PlayNorAudioByName(string clip_name)
    {
        // Loads by Resources path on every call and replaces the clip, so a new normal effect
        // stops the previous one. A path that is not found gives a null clip and no sound.
        if (null != normalAudio)
        {
            this.normalAudio.clip = Resources.Load<AudioClip>(clip_name);
            this.normalAudio.Play();
        }
    }

    /// <summary>
    /// 播放其他音效
    /// </summary>
    public void PlayOthAudioByName(string clip_name){
        // Same as the normal effects but on its own source, so these effects can overlap normal
        // ones.
        if (null != otherAudio)
        {
            this.otherAudio.clip = Resources.Load<AudioClip>(clip_name);
            this.otherAudio.Play();
        }
    }
}
