/*
 * Tracks a life count capped at 5 that gains one life for every 30 minutes of real time, including
 * time that passed while the game was closed. Init loads the count and the start of the current
 * regeneration period from PlayerPrefs and credits offline regeneration. Update then credits lives
 * while the game runs, and AddLife and SubLife change the count directly. Every change to the
 * count queues a BallGameLifeChanged event, and SaveLifeContext writes both values back.
 */
using System;
using UnityEngine;
using System.Text.RegularExpressions;
using Framework.Event;

namespace Framework.Life
{
    public class LifeManager 
    {
        /// <summary>
        /// Never assigned, so it stays default(DateTime); only differences between getDateSeconds
        /// results are used, so the base cancels out.
        /// </summary>
        private DateTime _baseTime;

        private int _currentLife;

        int currentLife
        {
            get { return _currentLife; }
            set
            {
                if (_currentLife != value)
                {
                    Game.EventMgr.Fire(EventDefine.BallGameLifeChanged);
                }
                _currentLife = value;
            }
        }

        /// <summary>
        /// Start of the current regeneration period; only whole 30-minute periods are taken off it,
        /// so partial progress carries over.
        /// </summary>
        DateTime lastTime;

        /// <summary>
        /// 1800 seconds for each regenerated life.
        /// </summary>
        const long GATH_SECONDS = 30 * 60L;

        #region Timer

        private float cycleTimer;

        public void Init()
        {
            string temp;
            if (PlayerPrefs.HasKey(PlayerPrefsKeys.life))
            {
                temp = PlayerPrefs.GetString(PlayerPrefsKeys.life);
                temp = StringMyEncode.deEncode(temp);
                this.currentLife = int.Parse(temp);
            }
            else
            {
                this.currentLife = 5;
                PlayerPrefs.SetString(PlayerPrefsKeys.life, StringMyEncode.encode(this.currentLife.ToString()));
            }

            if (PlayerPrefs.HasKey(PlayerPrefsKeys.EnergyTime))
            {
                temp = PlayerPrefs.GetString(PlayerPrefsKeys.EnergyTime);

                if (Regex.IsMatch(temp, @"^[+-]?\d*$"))
                {
                    lastTime = DateTime.FromBinary(Int64.Parse(temp));
                }
                else
                {
                    lastTime = DateTime.Now;
                    PlayerPrefs.SetString(PlayerPrefsKeys.EnergyTime, string.Empty + lastTime.ToBinary());
                }
            }
            else
            {
                lastTime = DateTime.Now;
                PlayerPrefs.SetString(PlayerPrefsKeys.EnergyTime, string.Empty + lastTime.ToBinary());
            }

            // Example: with 2 lives and 4000 seconds elapsed, 2 lives are due, which is below the
            // 3 missing, so lastTime moves to 400 seconds ago to keep the partial period; at 10000
            // seconds, 5 are due and are capped to 3, which fills the count.
            long seconds = getDateSeconds(DateTime.Now) - getDateSeconds(lastTime);
            int calculateLife = (int)(seconds / GATH_SECONDS);

            if (calculateLife < 5 - this.currentLife)
            {
                lastTime = DateTime.Now.AddSeconds(0 - (seconds % GATH_SECONDS));
            }
            else
            {
                calculateLife = 5 - this.currentLife;
            }
            currentLife += calculateLife;

            cycleTimer = 0f;
        }

        public void Update()
        {
            // At full life lastTime is not advanced, which is why SubLife restarts it when the
            // count drops from full.
            if (this.currentLife >= 5)
            {
                return;
            }

            // Reads the clock at most about once per second of frame time.
            cycleTimer += Time.deltaTime;
            if (cycleTimer < 1f)
            {
                return;
            }
            cycleTimer = 0f;

            long this_time = getDateSeconds(DateTime.Now) - getDateSeconds(lastTime);
            if (this_time < GATH_SECONDS)
            {
                return;
            }

            int backLife = this.currentLife;
            // Example: 3700 seconds elapsed adds 2 lives and moves lastTime forward by 3600
            // seconds, leaving 100 seconds toward the next life.
            this.currentLife = this.currentLife + (int)(this_time / GATH_SECONDS);

            if (backLife != this.currentLife)
            {
                Game.Log("Timer Increase Life");
            }

            if (this.currentLife > 5)
            {
                this.currentLife = 5;
            }

            //增加生命的时候记录下最后一次计时的时间
            lastTime = lastTime.AddSeconds(GATH_SECONDS * (this_time / GATH_SECONDS));
            SaveLifeContext();
        }

        #endregion

        #region 客户端接口

        public int GetLife()
        {
            // A negative count is logged but still returned.
            if (this.currentLife < 0) Debug.LogError("Why Current Life < 0");

            return this.currentLife;
        }


        /// <summary>
        /// Leaves lastTime unchanged; a total above 5 is logged and clamped to 5.
        /// </summary>
        public void AddLife(int value = 1)
        {
            this.currentLife = this.currentLife + value;

            if (this.currentLife > 5)
            {
                Game.LogError("Why CurrentLife > Max");
                this.currentLife = 5;
            }
            SaveLifeContext();
        }

        public void SubLife(int num = 1)
        {
            // Dropping from full restarts the period at the current time; otherwise the old
            // lastTime from before the count filled would grant lives at once.
            if (this.currentLife == 5 && num > 0)
            {
                lastTime = DateTime.Now;
            }
            this.currentLife = this.currentLife - num;

            if (this.currentLife < 0)
            {
                Game.LogError("Why life < 0");
                this.currentLife = 0;
            }
            SaveLifeContext();
        }

        private void SaveLifeContext()
        {
            PlayerPrefs.SetString(PlayerPrefsKeys.EnergyTime, string.Empty + lastTime.ToBinary());
            PlayerPrefs.SetString(PlayerPrefsKeys.life, StringMyEncode.encode(this.currentLife.ToString()));
        }

        private Int64 getDateSeconds(DateTime date)
        {
            // 得到有效的引用时间戳
            TimeSpan aSpan = date.Subtract(_baseTime);
            // Truncates to whole seconds.
            return (Int64)aSpan.TotalSeconds;
        }
        /// <summary>
        /// 取得剩余生命时间
        /// </summary>
        public int GetRemainSecond()
        {
            // Example: 400 seconds into a period returns 1400; an overdue period that Update has
            // not yet credited returns 0.
            if (this.currentLife >= 5)
            {
                return 0;
            }

            long tempseconds = getDateSeconds(DateTime.Now) - getDateSeconds(lastTime);
            if (GATH_SECONDS - tempseconds >= 0)
            {
                return (int)(GATH_SECONDS - tempseconds);
            }
            return 0;
        }
        #endregion
    }
}
