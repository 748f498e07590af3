/*
 * Owns the game's audio objects under one "Audio" node and holds the music and sound switches.
 * Init must run first: it creates the node and sets the switches. One-shot sounds are loaded,
 * played or stopped according to EnableSound, then destroyed after their clip length. Only one
 * looping music object exists at a time; PlayMusic replaces it, and the pitch and mute calls act
 * on it.
 */
using UnityEngine;
using System;

namespace Framework.Audio
{
    public sealed class AudioManager
    {
        #region variable

        /// <summary>
        /// Parent of every sound and music object; it is set in Init, so calls made before Init
        /// parent to null.
        /// </summary>
        private Transform root = null;                    //!< struct node

        private GameObject currentMusic = null;           //!< Current music    

        // 音乐与音效开关不应该是这个类的关注点，但目前游戏需求需求如此
        private bool enableMusic = false;                 //我门的背景音乐

        private bool enableSound = false;                  //我门的金币音效
        /// <summary>
        /// The setter saves the choice to PlayerPrefs and also stops or restarts music that is
        /// already loaded.
        /// </summary>
        public bool EnableMusic
        {
            //得到这个值
            get { return enableMusic; }
            //给这个值赋值中触发
            set
            {
                enableMusic = value;
                //主要是存储，并不是马上起作用
                PlayerPrefs.SetInt("EnableMusic", enableMusic ? 1 : 0);
                //判断是否现在有已经加载完毕的音乐
                if (currentMusic != null)
                {
                    //将背景音乐停止
                    if (!enableMusic)
                        currentMusic.GetComponent<AudioSource>().Stop();
                    //音乐被打开的了从新播放
                    else
                        currentMusic.GetComponent<AudioSource>().Play();
                }
            }
        }

        //金币音效解析
        public bool EnableSound
        {
            get { return enableSound; }
            // This only saves the flag; sounds already playing are left alone, and later PlaySound
            // calls check it.
            set
            {
                enableSound = value;
                PlayerPrefs.SetInt("EnableSound", enableSound ? 1 : 0);

            }
        }

        #endregion
        #region public method
        public bool Init()
        {
            // The node is parented under Game.Instance, which must exist before Init, so audio
            // follows that object's lifetime.
            GameObject audioGameObj = new GameObject("Audio");

            //------> 为音源所有节点----->添加父类
            audioGameObj.transform.parent = Game.Instance.transform;
            root = audioGameObj.transform;

            // 音乐和音效的开关，数据位于游戏本地系统的偏好设置中
            enableMusic = PlayerPrefs.GetInt("EnableMusic", 1) == 1 ? true : false;
            enableSound = PlayerPrefs.GetInt("EnableSound", 1) == 1 ? true : false;

            //START GAME NOT PLAY MUSIC
            if (!CmBillingAndroid.Instance.IsMusicEnabled())
            {
                enableMusic = false;
                enableSound = false;
            }
            else
            {
                enableMusic = true;
                enableSound = true;
            }

            AddAudioListener();
            return true;
        }
        #endregion
        #region private method
        /// <summary>
        /// Adds a listener to "UI Root/Camera" if it has none. The returned position is unused by
        /// Init.
        /// </summary>
        private Vector3 AddAudioListener() //!< Normally AudioListener is placed on Main Carmeral
        {
            GameObject go = GameObject.Find("UI Root/Camera");

            if (go != null)
            {
                if (go.GetComponent<AudioListener>() == null)
                    go.AddComponent<AudioListener>();
            }

            //!< Make sure at least one AudioListener
            if (go == null)
                return Vector3.zero;
            else
                return go.transform.position;
        }

        /// <summary>
        /// The enum member's name doubles as the resource name passed to LoadSound.
        /// </summary>
        public void PlaySound(BallGameDefine.SoundName sn)
        {
            PlaySound(sn.ToString(), -1f);
        }
        /// <summary>
        /// Play sound
        /// </summary>
        ///<param name="sound">音效名称</param>
        ///<param name="tvolume">音量</param>
        public void PlaySound(string sound , float tvolume=-1.0f)
        {
            //------->载入即将要播放的数据源
            GameObject src = Game.ResourceMgr.LoadSound(sound);
            if (src == null)
                return;//-----> 不合法直接返回

            //------>为每次的创建进行父类归属
            src.transform.parent = root;

            AudioSource source = src.GetComponent<AudioSource>();
            source.loop = false;
            // Only positive volumes apply; the default -1 keeps the volume set on the loaded
            // object.
            if (tvolume > .0f)
            {
                source.volume = tvolume;
            }
            //------>不自动播放声音
            source.playOnAwake = false;
            //音效被打开了
            if (EnableSound)
                source.Play();
            else
                source.Stop();

            //------>播放结束后摧毁
            UnityEngine.Object.Destroy(src, source.clip.length);
        }


        public void PlaySoundWithVolume(BallGameDefine.SoundName sn,float volume)
        {
            PlaySound(sn.ToString(), volume);
        }

        /// <summary>
        /// These act on currentMusic, so PlayMusic must have run first.
        /// </summary>
        public void AdjustMusicPitch(float pitch = 1f)
        {
            //------>改变音调
            currentMusic.GetComponent<AudioSource>().pitch = pitch;
        }

        public void MusicMute(bool bo)
        {
            currentMusic.GetComponent<AudioSource>().mute = bo;
        }
        /// <summary>
        /// Play music
        /// </summary>
        ///<param name="music">音乐名称</param>
        ///<param name="pitch">音调</param>
        ///<param name="volume">音量</param>
        /// <remarks>play配置表中背景音乐</remarks>
        public void PlayMusic(string music, float pitch = 1.0f, float volume = 1.0f)
        {
            // Stop the current music first
            if (currentMusic != null)
                UnityEngine.Object.DestroyImmediate(currentMusic);

            //------> 载入数据源
            currentMusic = Game.ResourceMgr.LoadSound(music);
            //------>为数据源设置父物体节点
            currentMusic.transform.parent = root;
            //------->获取数据源对应的音源组件
            AudioSource source = currentMusic.GetComponent<AudioSource>();
            // Music loops until replaced; playOnAwake is off so EnableMusic alone decides whether
            // it starts.
            source.loop = true;
            source.playOnAwake = false;
            //------->设置音量
            source.volume = volume;
            //------->设置播放的音调
            source.pitch = pitch;
            //音乐被打开
            if (EnableMusic)
                source.Play();
            else
                //音乐被关闭
                source.Stop();
        }
        #endregion

    }

}
