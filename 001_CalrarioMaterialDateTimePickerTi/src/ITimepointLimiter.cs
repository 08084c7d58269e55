/*
 * Declares the managed view of a Java time-limiter interface, so .NET code can call or implement
 * it through the Android binding runtime. Each Register attribute ties a member to its Java name
 * and JNI signature, and names an invoker type that wraps Java objects implementing the interface.
 */
namespace Calrario.MaterialDateTimePicker.Time;

/// <summary>
/// The JNI type name here must match the Java interface exactly, or runtime binding lookups fail.
/// </summary>
[Android.Runtime.Register("com/calrario/materialdatetimepicker/time/TimepointLimiter", "", "Calrario.MaterialDateTimePicker.Time.ITimepointLimiterInvoker")]
public interface ITimepointLimiter : Android.OS.IParcelable, Android.Runtime.IJavaObject, System.IDisposable, Java.Interop.IJavaPeerable
{
	bool IsAmDisabled
	{
		[Android.Runtime.Register("isAmDisabled", "()Z", "GetIsAmDisabledHandler:Calrario.MaterialDateTimePicker.Time.ITimepointLimiterInvoker, MaterialDateTimePicker")]
		get;
	}

	bool IsPmDisabled
	{
		[Android.Runtime.Register("isPmDisabled", "()Z", "GetIsPmDisabledHandler:Calrario.MaterialDateTimePicker.Time.ITimepointLimiterInvoker, MaterialDateTimePicker")]
		get;
	}

	/// <summary>
	/// The signature encodes a Timepoint, an int and a Timepoint.TYPE, returning a boolean, so it
	/// must stay in step with these C# parameters.
	/// </summary>
	[Android.Runtime.Register("isOutOfRange", "(Lcom/calrario/materialdatetimepicker/time/Timepoint;ILcom/calrario/materialdatetimepicker/time/Timepoint$TYPE;)Z", "GetIsOutOfRange_Lcom_calrario_materialdatetimepicker_time_Timepoint_ILcom_calrario_materialdatetimepicker_time_Timepoint_TYPE_Handler:Calrario.MaterialDateTimePicker.Time.ITimepointLimiterInvoker, MaterialDateTimePicker")]
	bool IsOutOfRange(Timepoint point, int index, Timepoint.TYPE resolution);

	[Android.Runtime.Register("roundToNearest", "(Lcom/calrario/materialdatetimepicker/time/Timepoint;Lcom/calrario/materialdatetimepicker/time/Timepoint$TYPE;Lcom/calrario/materialdatetimepicker/time/Timepoint$TYPE;)Lcom/calrario/materialdatetimepicker/time/Timepoint;", "GetRoundToNearest_Lcom_calrario_materialdatetimepicker_time_Timepoint_Lcom_calrario_materialdatetimepicker_time_Timepoint_TYPE_Lcom_calrario_materialdatetimepicker_time_Timepoint_TYPE_Handler:Calrario.MaterialDateTimePicker.Time.ITimepointLimiterInvoker, MaterialDateTimePicker")]
	Timepoint RoundToNearest(Timepoint time, Timepoint.TYPE type, Timepoint.TYPE resolution);
}
