/*
 * Shows a countdown to endTime on a sibling UILabel, recomputing the remaining seconds from
 * TimeUtility.ServerTs every frame. Start chooses a formatter based on formatType. One formatter
 * passes days, hours, minutes and seconds as localization parameters. The other passes hours,
 * minutes and seconds, with hours not wrapped, and also sets a fixed format string. At or past
 * zero the label shows messageWhenReacheZero if that is set, and otherwise keeps the last value it
 * displayed.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class TimerController : MonoBehaviour
{
    public string messageWhenReacheZero = null; //message to display when reach 0. If None, keep displaying 0.

    //update time delegate
    private delegate void UpdateTimeDelegate(float tempEndTime);
    private UpdateTimeDelegate UpdateTime;

    public enum FormatType
    {
        DhmsFormatType = 0,     //Days, Hours, Minutes, Seconds
        HmsFormatType,          //Hours, Minutes, Seconds. Hours > 24
    }

    public FormatType formatType = FormatType.DhmsFormatType;

    protected long endTime = 0;
    protected UILabel label = null;

    private void Start()
    {
        label = this.GetComponent<UILabel>();
        switch (formatType)
        {
            case FormatType.DhmsFormatType:
                UpdateTime = UpdateDhmsFormat;
                break;
            case FormatType.HmsFormatType:
                UpdateTime = UpdateHmsFormat;
                break;
            default:
                UpdateTime = UpdateDhmsFormat;
                break;
        }
    }

    /// <summary>
    /// endTime must use the same scale as TimeUtility.ServerTs, because Update subtracts one from
    /// the other directly.
    /// </summary>
    public void SetEndTime(long endTime)
    {
        this.endTime = endTime;
    }

    private void Update()
    {
        // The difference is divided by 1000 to get seconds; for example, a gap of 90500 gives
        // 90.5.
        float tempEndTime = (endTime - TimeUtility.ServerTs) / 1000.0f;
        if (tempEndTime <= 0)
        {
            if (messageWhenReacheZero != null)
            {
                label.text = messageWhenReacheZero;
            }
            else
            {
                // Only the local is zeroed and no formatter runs, so the label still shows
                // whatever was last written.
                tempEndTime = 0;
            }
        }
        else
        {
            UpdateTime(tempEndTime);
        }
    }

    protected void UpdateDhmsFormat(float tempEndTime)
    {
        // Peels off whole units from largest to smallest; for example, 90061 s gives 1 day, then
        // 3661 s left gives 1 hour, then 61 s gives 1 minute and 1 second.
        int days = Mathf.FloorToInt(tempEndTime / (3600*24));
        tempEndTime -= days * 3600 * 24;
        int hours = Mathf.FloorToInt(tempEndTime / 3600);
        tempEndTime -= hours * 3600;
        int minutes = Mathf.FloorToInt(tempEndTime / 60);
        tempEndTime -= minutes * 60;
        int seconds = Mathf.FloorToInt(tempEndTime);
        label.SetLocalizationParameters(new object[]{days,hours,minutes,seconds});
    }

    private void UpdateHmsFormat(float tempEndTime)
    {
        // Hours are not wrapped at 24, so 90061 s shows as 25:01:01.
        int hours = Mathf.FloorToInt(tempEndTime / 3600);
        tempEndTime -= hours * 3600;
        int minutes = Mathf.FloorToInt(tempEndTime / 60);
        tempEndTime -= minutes * 60;
        int seconds = Mathf.FloorToInt(tempEndTime);
        label.text = "{0}:{1:00}:{2:00}";
        label.SetLocalizationParameters(new object[]{hours,minutes,seconds});
    }



}
