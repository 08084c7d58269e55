// Example for the 001 binding: a managed ITimepointLimiter that keeps a time picker inside a
// morning window, asked the way the picker asks it (AM/PM buttons, each hour, then the time the
// user let go on, rounded to the picker's resolution).
using System;
using Calrario.MaterialDateTimePicker.Time;

class WindowLimiter : ITimepointLimiter
{
	readonly Timepoint first;
	readonly Timepoint last;

	public WindowLimiter(Timepoint first, Timepoint last)
	{
		this.first = first;
		this.last = last;
	}

	static int Seconds(Timepoint t) => t.Hour * 3600 + t.Minute * 60 + t.Second;

	public bool IsAmDisabled => Seconds(first) >= 12 * 3600;

	public bool IsPmDisabled => Seconds(last) < 12 * 3600;

	// index is the picker's ring index; the point already carries the value being asked about.
	public bool IsOutOfRange(Timepoint point, int index, Timepoint.TYPE resolution)
	{
		var s = Seconds(point);
		switch (resolution)
		{
			case Timepoint.TYPE.HOUR:
				return point.Hour < first.Hour || point.Hour > last.Hour;
			case Timepoint.TYPE.MINUTE:
				return s / 60 < Seconds(first) / 60 || s / 60 > Seconds(last) / 60;
			default:
				return s < Seconds(first) || s > Seconds(last);
		}
	}

	public Timepoint RoundToNearest(Timepoint time, Timepoint.TYPE type, Timepoint.TYPE resolution)
	{
		var s = Math.Min(Math.Max(Seconds(time), Seconds(first)), Seconds(last));
		var step = resolution == Timepoint.TYPE.HOUR ? 3600 : resolution == Timepoint.TYPE.MINUTE ? 60 : 1;
		s = s / step * step;
		if (s < Seconds(first))
		{
			s += step;
		}
		return new Timepoint(s / 3600, s / 60 % 60, s % 60);
	}

	public IntPtr Handle => IntPtr.Zero;

	public void Dispose()
	{
	}
}

static class Program
{
	static void Main(string[] args)
	{
		ITimepointLimiter limiter = new WindowLimiter(new Timepoint(6, 30, 0), new Timepoint(10, 0, 0));
		Console.WriteLine($"AM disabled: {limiter.IsAmDisabled}, PM disabled: {limiter.IsPmDisabled}");
		for (int hour = 5; hour <= 11; hour++)
		{
			var outOfRange = limiter.IsOutOfRange(new Timepoint(hour, 0, 0), hour, Timepoint.TYPE.HOUR);
			Console.WriteLine($"{hour:00}h {(outOfRange ? "disabled" : "enabled")}");
		}
		foreach (var chosen in new[] { new Timepoint(6, 10, 0), new Timepoint(8, 47, 31), new Timepoint(12, 5, 0) })
		{
			var rounded = limiter.RoundToNearest(chosen, Timepoint.TYPE.MINUTE, Timepoint.TYPE.MINUTE);
			Console.WriteLine($"{chosen.Hour:00}:{chosen.Minute:00}:{chosen.Second:00} -> {rounded.Hour:00}:{rounded.Minute:00}");
		}
	}
}
