/*
 * Sends BurgerMaker gameplay events through AnalyticsProxy. Scores are logged per level as a range
 * label rather than the raw number. Music and sound settings are logged as On/Off states on two
 * event objects that are kept for reuse.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Lanvano.BurgerMaker
{
    public class BurgerAnalytics : SingletonMonoBehaviour<BurgerAnalytics>
    {
        public AnalyticsEvent eMusic = new AnalyticsEvent("Music", true);
        public AnalyticsEvent eSound = new AnalyticsEvent("Sound", true);
        public AnalyticsEvent eLevelCompleted = new AnalyticsEvent("Level Completed", false);
        public AnalyticsEvent eLevelFailed = new AnalyticsEvent("Level Failed", false);
        public AnalyticsEvent eGameOver = new AnalyticsEvent("Game Over", false);

        public AnalyticsEvent eTotalBurgers = new AnalyticsEvent("Total Burgers", false);
        
        private const string outsideRange = "601+";
        /// <summary>
        /// The buckets are 20 wide up to 200, then 40 wide up to 600, with no gaps between
        /// consecutive bounds. A score that no range accepts gets the outsideRange label.
        /// </summary>
        private Range[] ranges = new Range[]{ new Range(0,20), 
                                              new Range(21,40),
                                              new Range(41,60),
                                              new Range(61,80),
                                              new Range(81,100),
                                              new Range(101,120),
                                              new Range(121,140),
                                              new Range(141,160),
                                              new Range(161,180),
                                              new Range(181,200),
                                              new Range(201,240),
                                              new Range(241,280),
                                              new Range(281,320),
                                              new Range(321,360),
                                              new Range(361,400),
                                              new Range(401,440),
                                              new Range(441,480),
                                              new Range(481,520),
                                              new Range(521,560),
                                              new Range(561,600)};
        
        public void LogScoresEvent(int level,int scores)
        {
            // There is one event name per level: level 3 gives "Scores Level 3", with its bucket
            // as the Scores parameter.
            string eventName = "Scores Level "+ level; 
            string paramRange = GetPointsRangeParam(scores);
            
            AnalyticsProxy.LogEvent(eventName, new Dictionary<string, object>() { { "Scores", paramRange } });
        }
        
        public void LogMusicAndSoundEvent(bool musicOn, bool soundOn)
        {
            // The same two event instances are reused on every call, so their State parameter is
            // added just before each log.
            eMusic.AddParameter("State", musicOn ? "On" : "Off");
            eSound.AddParameter("State", soundOn ? "On" : "Off");
            
            AnalyticsProxy.LogEvent(eMusic);
            AnalyticsProxy.LogEvent(eSound);
        }
        
        private string GetPointsRangeParam(int points)
        {
            // The first matching range wins. For example, 150 matches the 141-160 range and is
            // returned as that Range's ToString().
            for(int i=0;i<ranges.Length;i++)
            {
                if(ranges[i].FallsWithin(points))
                {
                    return ranges[i].ToString();
                }
            }
            
            return outsideRange;
        }
        
    }
}
