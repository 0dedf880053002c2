/*
 * Stores four bonus point totals, for strike, velocity, spare and boost, as plain get/set
 * properties on a component; nothing in it computes or checks them.
 */
using UnityEngine;
/*
 PolarScore
 */
public class PolarScore : MonoBehaviour 
{	
     private int strikeBonusPoints;
     private int velocityBonusPoints;
     private int spareBonusPoints;
     private int boostBonusPoints;

        public int StrikeBonusPoints
     {
         get { return strikeBonusPoints; }
         set { strikeBonusPoints = value; }
     }

     public int VelocityBonusPoints
     {
         get { return velocityBonusPoints; }
         set { velocityBonusPoints = value; }
     }

     public int SpareBonusPoints
     {
         get { return spareBonusPoints; }
         set { spareBonusPoints = value; }
     }

     public int BoostBonusPoints
     {
         get { return boostBonusPoints; }
         set { boostBonusPoints = value; }
     }
}
