/*
 * Plain data record for one quest or event: its kind, its reward, its progress toward a target
 * count, its timing and the map object it belongs to. It also has a parser for the kind and a
 * '#'-joined text form.
 */
using System;

public class EventScript
{
    public GameEventTypeEnum eventType;

    public bool activeObj;
    public bool passed;

    public string rewardType;

    public int rewardNumber;

    public int numberToComplete;

    public int progress;

    public string eventDescription;

    public string id;

    public DateTime startedAt;

    public string whatsNeeded;

    public string objectName;

    public int duration;

    // the quest's progress has reached what it asks for: its reward can be claimed
    public bool isFinished
    {
        // A target of 0 or below counts as finished from the start, since progress begins at 0.
        get { return progress >= numberToComplete; }
    }

    public EventScript()
    {
        // A new quest needs one unit of progress and starts with none.
        numberToComplete = 1;
        whatsNeeded = string.Empty;
        passed = false;
        progress = 0;
    }

    public static GameEventTypeEnum EventTypeFromString(string str)
    {
        switch (str)
        {
            case "Fixed":
                return GameEventTypeEnum.Fixed;
            case "Daily":
                return GameEventTypeEnum.Daily;
            case "Weekly":
                return GameEventTypeEnum.Weekly;
            case "Holiday":
                return GameEventTypeEnum.Holiday;
            case "RewardRemoval":
                return GameEventTypeEnum.RewardRemoval;
            case "SideStars":
                return GameEventTypeEnum.SideStars;
            case "SideResources":
                return GameEventTypeEnum.SideResources;
            case "SideDays":
                return GameEventTypeEnum.SideDays;
            case "SideSocial":
                return GameEventTypeEnum.SideSocial;
            case "Business":
                return GameEventTypeEnum.Business;
            case "Main":
                return GameEventTypeEnum.Main;
            case "Main2":
                return GameEventTypeEnum.Main2;
            case "Weapon":
                return GameEventTypeEnum.Weapon;
            // Any unrecognised name, including one in different letter case, falls back to Fixed.
            default:
                return GameEventTypeEnum.Fixed;
        }
    }

    public override string ToString()
    {
		// Field order in this text is activeObj, passed, type, target, progress, start ticks,
		// duration, reward type, reward amount, description, whatsNeeded, objectName; id is not
		// written.
		return activeObj+"#"+passed+"#"+eventType.ToString()+"#"+numberToComplete+"#"+progress+"#"+startedAt.Ticks+"#"+duration+"#"+rewardType+"#"+rewardNumber+"#"+eventDescription+"#"+whatsNeeded+"#"+objectName;
    }
}
