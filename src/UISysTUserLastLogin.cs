/*
 * Turns the last-login Unix time into a relative label against server time, showing only the
 * largest unit: days, else hours, else minutes.
 */
using System;
using System.Text;
using UnityEngine;

public class UISysTUserLastLogin : UISysTUserBase
{
	string result = string.Empty;
	DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
	DateTime lastLoginTime = new DateTime();
	TimeSpan span = new TimeSpan();
	private StringBuilder _Sb = new StringBuilder();

	public UISysTUserLastLogin() : base() { }

	public override void UpdateUI()
	{
		_text.text = GetLastLoginText(_data.lastlogin);
	}

	string GetLastLoginText(long unixTime)
	{
		_Sb.Length = 0;
		// Seconds are counted from the UTC epoch and converted to local time before server time is
		// subtracted.
		lastLoginTime = UNIX_EPOCH.AddSeconds(unixTime).ToLocalTime();
		// 差分取得
		span = GameApiBase.NowServerTimeDateTime - lastLoginTime;

		_Sb.Append("最終ログイン：");

		// 0ならDays非表示
		if (span.Days > 0)
		{
			// For example, a 26-hour gap shows 1 day, while a 59-minute gap falls through to show
			// 59 minutes.
			_Sb.Append(span.Days).Append("日前");
		}
		// 0ならHours非表示
		else if (span.Hours > 0)
		{
			_Sb.Append(span.Hours).Append("時間前");
		}
		// minutesは常に表示
		else
		{
			_Sb.Append(span.Minutes).Append("分前");
		}

		result = _Sb.ToString();
		return result;
	}
}
