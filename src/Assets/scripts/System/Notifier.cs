/*
 * Schedules device notifications from the tribe's saved state. initialize stores the
 * DatabaseManager and cancels pending notifications. generateNotifications runs five checks; each
 * returns a delay, or a value of zero or less when there is nothing to report.
 * registerNotification sends delays over 60 with the localized game title and a message keyed by
 * the type name. Each type's int value is its notification id.
 */
using UnityEngine;
using System.Collections.Generic;



    public class Notifier : MonoBehaviour
    {
        /// <summary>
        /// Values run from 1 to 5, matching the ids LocalNotification cancels. EOL is 6 and is
        /// never registered here.
        /// </summary>
        public enum NotificationType{
        	hungryDino = 1,
        	dinoReady,
        	constructionComplete,
        	productionComplete,
        	noLongerBeBlessed,
        	EOL
        }

        DatabaseManager dbManager;

        

        /// <summary>
        /// call at Start
        /// </summary>
        public void initialize(DatabaseManager dbManager)
        {
            this.dbManager = dbManager;

            //clear all notificaitons
            clearAllNotifications();
        }

        /// <summary>
        /// call when application pause and generate all suitable notifications
        /// </summary>
        public void generateNotifications()
        {
            long eta;

            //1. DinoIsHungry
            eta = checkIfDinoIsHungry();
            if (eta > 0) registerNotification(eta, NotificationType.hungryDino);

            //2. dinoCanRecover
            eta = checkDinoReadyTime();
            if (eta > 0) registerNotification(eta, NotificationType.dinoReady);

            //3. houseReady
            eta = checkConstructionTime();
            if (eta > 0) registerNotification(eta, NotificationType.constructionComplete);

            //4. evoItemReady
            eta = checkProductionTime();
            if (eta > 0) registerNotification(eta, NotificationType.productionComplete);

            //5. blessingOver
            eta = checkBlessingTime();
            if (eta > 0) registerNotification(eta, NotificationType.noLongerBeBlessed);
        }

        void registerNotification(long eta, NotificationType type)
        {
            // Delays of 60 or less are dropped, including the 0 or -1 the checks return when
            // nothing applies.
            if (eta > 60)
                LocalNotification.sendNotification((int)type, eta,
                                               dbManager.localeString("dialogs", "gameTitle"),
                                               dbManager.localeString("notifications", type.ToString()));
        }

        //Cancel all notifications
        public void clearAllNotifications()
        {
            LocalNotification.cancelAllNotification();
        }

        /// <summary>
        /// Returns a fixed 180 if any dino has HP below 1, is not healing, and costs no more to
        /// feed than the tribe's coin; otherwise returns -1.
        /// </summary>
        long checkIfDinoIsHungry()
        {
            bool hungry = false;
            foreach (DinoDynamicInfoObject dinoInfo in dbManager.tribeInfo.dinos)
            {
            	if(Dino.getHP(dinoInfo)<1f && dinoInfo.healingSpeed<=0f &&
            	   Dino.getFeedCost(dinoInfo, dbManager.dinoSettings[dinoInfo.staticDataID]) <= dbManager.tribeInfo.coin)
            	{
                	hungry = true;
                	break;
            	}
            }
            return (hungry ? 180 : -1);
        }

        /// <summary>
        /// Returns the smallest floored recovery time among dinos below full HP that are healing,
        /// or -1 if there are none. Recovery times of 95.7 and 40.2 give 40.
        /// </summary>
        long checkDinoReadyTime()
        {
            long eta = long.MaxValue;
            foreach (DinoDynamicInfoObject dinoInfo in dbManager.tribeInfo.dinos)
            {
            	if(Dino.getHP(dinoInfo)<1f && dinoInfo.healingSpeed>0f)
            	{
            		long time = Mathf.FloorToInt(Dino.getRecoverTime(dinoInfo));
            		if(time < eta)
            		{
            			eta = time;
            		}
            	}
            }
            return (eta != long.MaxValue ? eta : -1);
        }

        long checkConstructionTime()
        {
            long eta = long.MaxValue;

            //check house
            foreach (HouseDynamicInfoObject info in dbManager.tribeInfo.houses)
            {
                // Only houses with profitType 6 count toward construction.
                if (info.profitType == 6)
                {
                    long time = House.getConstructionTime(info, dbManager);
                    if (time < eta)
                    {
                        eta = time;
                    }
                }
            }

            //check zoo
            foreach (DinoZooInfoObject info in dbManager.tribeInfo.dinoZoos)
            {
                if (info.isBuilding)
                {
                    long time = Zoo.getConstructionTime(info, dbManager);
                    if (time < eta)
                    {
                        eta = time;
                    }
                }
            }

            // The smallest time across houses and zoos goes through integer division by
            // 10,000,000, so 25,000,000 gives 2. Returns -1 if nothing is building.
            return (eta != long.MaxValue ? Mathf.FloorToInt(eta / 10000000L) : -1);
        }

        long checkProductionTime()
        {
            long eta = long.MaxValue;

            foreach (KeyValuePair<int, EvoItemProductionInfo> pair in dbManager.tribeInfo.evoItemProductionInfos)
            {
            	if(pair.Value.isInProduction)
            	{
                	long time = EvoItemDisplay.getProductionTime(pair.Value, dbManager);
                	if (time < eta)
                	{
                    	eta = time;
                	}
            	}
            }

            // Uses the same scaling as construction, so 10,000,000 gives 1.
            return (eta != long.MaxValue ? Mathf.FloorToInt(eta / 10000000L) : -1);
        }

        long checkBlessingTime()
        {
            long eta = long.MaxValue;

            foreach (BlessingDynamicInfoObject info in dbManager.tribeInfo.blessings)
            {
                // Only blessings whose end is still ahead count; the nearest end wins.
                long time = info.endTime - DatabaseManager.now;
                if (time < eta && time > 0)
                {
                    eta = time;
                }
            }

            if (eta != long.MaxValue)
            {
                // The nearest end is divided by 1000 and shortened by 180, so 600,000 gives 420.
                // Results at or below 0 become 0, which registerNotification drops.
                eta = Mathf.FloorToInt(eta / 1000) - 180;
                return (eta > 0 ? eta : 0);
            }
            return 0;
        }
    }
