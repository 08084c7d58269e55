// Stand-in for the bound Java class com.calrario.materialdatetimepicker.time.Timepoint: a time of
// day as hour, minute and second. There is no Java VM here, so the values live in managed fields.
namespace Calrario.MaterialDateTimePicker.Time;

[Android.Runtime.Register("com/calrario/materialdatetimepicker/time/Timepoint")]
public class Timepoint
{
	[Android.Runtime.Register("com/calrario/materialdatetimepicker/time/Timepoint$TYPE")]
	public enum TYPE
	{
		HOUR,
		MINUTE,
		SECOND
	}

	public Timepoint(int hour, int minute, int second)
	{
		Hour = hour;
		Minute = minute;
		Second = second;
	}

	public int Hour { get; }

	public int Minute { get; }

	public int Second { get; }
}
