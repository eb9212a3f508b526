using UnityEngine;
using UnityEngine.UI;

public class helper
{
public helper ( )
{
}

//! Verifies that the text will fit in the box. If it does not, the font will be reduced in size.
public static void VerifyTextFits (Text textObject)
{
var originalText = textObject.text;
string[] stringVal = originalText.Split(' ');
for (int i = 0; i < stringVal.Length; i++)
{
  // Each word is laid out alone. ForceUpdateCanvases makes cachedTextGenerator reflect the new
  // text. The font only ever shrinks, until the widest word fits on one line.
  textObject.text = stringVal[i];
  Canvas.ForceUpdateCanvases();
  if (textObject.cachedTextGenerator.lineCount > 1)
  {
    // The next line didn't fit. Do another while loop that reduces font size until there's only one line remaining.
    while (textObject.cachedTextGenerator.lineCount > 1)
    {
      textObject.fontSize--;
      Canvas.ForceUpdateCanvases();
    }
  }
}
           // The full text is put back once sizing is done.
           textObject.text = originalText;
}

public static  string GetCommaSeperatedValueAsString ( ref string input, string character = "," )
{
bool finalBit = false;
// This removes the first field from input. For example, "3,5,7" returns "3" and leaves "5,7". When
// there is no separator, the whole input is returned and input is left unchanged.
int positionOfSep = input.IndexOf(character);

if ( positionOfSep == -1 )
{
positionOfSep = input.Length;
finalBit = true;
}

string returnVal = input.Substring(0, positionOfSep);

if ( ! finalBit )
{
input = input.Substring(positionOfSep+1, input.Length-positionOfSep-1);
}

return returnVal;
}

public static int GetCommaSeperatedValue (ref string input, string character = "," )
{
string returnString = GetCommaSeperatedValueAsString(ref input,character);

// int.Parse throws on an empty or non-numeric field.
int returnVal = int.Parse(returnString);

return returnVal;
}

//! Gets the current unix timestamp.
public static int GetCurrentTimestamp ()
{
System.DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
// The result is truncated to whole seconds.
int currentEpochTime = (int)(System.DateTime.UtcNow - epochStart).TotalSeconds;
return currentEpochTime;
}

//! Gets the current unix timestamp in MS.
public static double GetCurrentTimestampInMS ( )
{
System.DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);

double currentEpochTime = (System.DateTime.UtcNow - epochStart).TotalMilliseconds;

return currentEpochTime;
}

//! Checks to see if its a new day.
public static bool CheckForNewDay (int lastTimeCheck, int currentTimeStamp )
{
// The 24-hour test uses the clock, not currentTimeStamp.
int diff = GetCurrentTimestamp() - lastTimeCheck;

if ( diff >= 86400 ) // 24 hours
{
return true;
}

System.DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);

epochStart = epochStart.AddSeconds(currentTimeStamp);

// The day boundary is 06:00 UTC, so before it the last boundary is yesterday's 06:00. The day turns
// if the last check was before the last boundary. For example, last 05:50 and now 06:10 gives true.
// Last 23:00 and now 03:00 gives false; last 05:00 yesterday and now 03:00 gives true.
if ( epochStart.Hour < 6 )
{
epochStart = epochStart.AddDays(-1);
}

System.DateTime newDate = new System.DateTime(epochStart.Year,epochStart.Month,epochStart.Day,6,0,0);

System.DateTime epochStart2 = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);

int tsNewDate = (int)(newDate - epochStart2).TotalSeconds;

if ( lastTimeCheck < tsNewDate )
{
return true;
}

return false;
}

//! Gets the time left as a string.
public static string GetTimeLeftAsString ( int time, bool lowerCase = false )
{
string secondString = "SECOND";
string secondsString = "SECONDS";
string minuteString = "MINUTES";
string hoursString = "HOURS";

if ( lowerCase )
{
secondString = "Second";
secondsString = "Seconds";
minuteString = "Minutes";
hoursString = "Hours";
	}

if ( time <= 0 )
{
return string.Empty;
}

if ( time <= 1 )
{
return "1 " + secondString;
}

if ( time < 60 )
{
return time.ToString() + " " + secondsString;
}

if ( time < 3600 )
{
// Minutes round up, so 60 seconds shows "1", 61 shows "2", and 3599 shows "60". Hours truncate, so
// 7199 shows "1".
time = (time - 1) / 60;
time ++;
return time.ToString() + " " + minuteString;
}

time /= 3600;

return time.ToString() + " " + hoursString;
}

//! Gets the amount of time remaining until the check.
public static int GetTimeUntilNextDay ( )
{
System.DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
epochStart = epochStart.AddSeconds(GetCurrentTimestamp());

if ( epochStart.Hour >= 6 )
{
System.DateTime newDate = new System.DateTime(epochStart.Year,epochStart.Month,epochStart.Day,0,0,0);
// 108000 seconds is 30 hours, which is 06:00 UTC tomorrow. At 20:00 this returns 36000.
newDate = newDate.AddSeconds(108000);

int time = (int)(newDate - epochStart).TotalSeconds;

return time;
}

// Before 06:00 the count runs to 06:00 today.
System.DateTime newDate2 = new System.DateTime(epochStart.Year,epochStart.Month,epochStart.Day,6,0,0);
int time1 = (int)(newDate2 - epochStart).TotalSeconds;

return time1;
}
}
