/*
 * Log entry of time, key, step and status, all strings.
 */
using UnityEngine;
using UnityEngine.UI;

public class LogData
{
	public string time;
            public string key;
			public string step;
			public string status;
}
