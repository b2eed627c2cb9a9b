/*
 * Achievement identifiers. Explicit values pin some entries, so the numbering has gaps.
 */
using UnityEngine;

namespace TimeManagerEngine    
{
    public enum AchievementType
    {
        Sinker,   
        ConnoisseurOfAntiques,    
        Builder,  
        /// <summary>
        /// Builder is 2 and Repeater is pinned to 4, so the value 3 is unused.
        /// </summary>
        Repeater  = 4,  
        TRexBoss = 5,   
        TimeMashine,    
        FirstPac,           /** 2.16 - 5-й лепесток **/
        SecondPac,          /** 2.16 - 4-й лепесток **/
        ThirdPac,           /** 2.16 - 3-й лепесток **/
        FourthPac,          /** 2.16 - 2-й лепесток **/
        MusicLover,       

        /// <summary>
        /// MusicLover is 11 and Pupil is pinned to 14, leaving 12 and 13 unused.
        /// </summary>
        Pupil = 14,       
        TimeMasters,      
        ManOfTheCentury,  
        Expert04,         
        Wizard,           
        Boatman,          
        FathersDaughter,  
        Expert01,        
        Expert02,        
        Expert03,         
        AllTrophies,      
        /// <summary>
        /// MAX is 25, one past AllTrophies. Because of the gaps this is more than the number of
        /// achievements.
        /// </summary>
        MAX            
    };
}
