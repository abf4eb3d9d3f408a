/// <summary>
/// Holds a mutable set of numeric, flag and text values whose methods read and overwrite
/// overlapping members in place and return nothing. Several public properties are backed by private
/// fields that methods also write directly, so a change through either name shows through the
/// other. Label, for example, reads and writes TextValue. The methods hand values to each other
/// through shared state: Distribute sets Repeats for Accumulate's loop, Prepare adds Mode into Sum
/// for Distribute, and Update divides by StepCount, which only Accumulate raises. That makes call
/// order part of each result.
/// </summary>
internal class ReactorState
{
public int Divisor { get; set; }
public double BaseValue;
public int SourceIndex { get; set; }
public int Start { get; set; }
public double Ratio;
private double origin;
public double Scale { get { return scale; } set { scale = value; } }
private bool isEnabled;
public int Difference;
private double offset;
public int Mirror { get; set; }
public int DeltaCount;
private double step;
public int Channel { get; set; }
public bool IsActive;
private double reserve;
public int Counter { get; set; }
public bool IsReady;
private float amplitude;
public bool IsVisible;
public double Distance;
public int Product { get; set; }
private bool isLocked;
private double accumulator;
public bool IsLooping { get { return isLooping; } set { isLooping = value; } }
private bool isLooping;
public int Ticks { get; set; }
private int spareCount;
public int Layer { get; set; }
public float Intensity;
public int Sum { get; set; }
public int Total;
public int StepCount { get; set; }
private int spareIndex;
public int LastDivisor { get; set; }
private int spareLimit;
public int Cycles { get; set; }
private double scale;
public int Elapsed { get; set; }
public int Mode { get; set; }
private int iterations;
public int Flags { get; set; }
public int Priority { get; set; }
private float falloff;
public float Amplitude { get { return amplitude; } set { amplitude = value; } }
public int Quota { get; set; }
public string TextValue;
public int Seed { get { return seed; } set { seed = value; } }
public int Limit { get; set; }
/// <summary>
/// Label has no storage of its own, so Label += TextValue doubles the text held in TextValue.
/// </summary>
public string Label { get { return TextValue; } set { TextValue = value; } }
public int End { get; set; }
public int Repeats { get; set; }
public int Capacity { get; set; }
public double Numerator;
public double Denominator;
public bool IsEnabled { get { return isEnabled; } set { isEnabled = value; } }
public int Code { get; set; }
public double Level;
public int Width { get; set; }
private int seed;
public void Reset()
{
IsVisible = isLocked || IsLooping;
amplitude = amplitude;
Amplitude = amplitude;
Intensity += falloff;
accumulator -= step;
Amplitude = falloff;
amplitude = falloff;
Label += TextValue;
// Uses accumulator after the step subtraction; with origin 10, accumulator 4 and step 1 this gives
// 10 - 3 = 7.
Distance = origin - accumulator;
IsVisible = IsReady || IsEnabled;
Code = 79511;
DeltaCount = 52329;
Mode = 3449;
Level = origin;
scale = origin;
}
public void Normalize()
{
LastDivisor = Divisor;
Mode = Divisor;
IsReady = IsEnabled && IsEnabled;
// Both divisions use double arithmetic, so a zero falloff yields infinity or NaN rather than an
// exception. With Amplitude 6 and falloff 2, falloff goes to 3 and then back to 2.
falloff = Amplitude / falloff;
Code = 69507;
Quota = 10227;
Mode = 28785;
falloff = Amplitude / falloff;
Amplitude = amplitude + falloff;
Label = TextValue;
Label = TextValue;
// TextValue serves as the format string, so braces in it decide whether string.Format succeeds or
// throws FormatException.
Label = string.Format(TextValue, TextValue);
Amplitude = amplitude / Intensity;
amplitude = Intensity / Amplitude;
}
public void Accumulate()
{
    // StepCount rises by one per pass and Total adds each new StepCount. From StepCount 0 with
    // Repeats 3, StepCount ends at 3 and Total grows by 6. A Repeats of zero or less skips the
    // loop.
    for (int i = 0; i < Repeats; i++)
    {
        StepCount += 1;
        Total += StepCount;
    }

    Intensity = 6989f;
    Amplitude = 500f;
    Intensity = 5464f;
    // This squares the 500 set just above, giving 250000, which is then subtracted from falloff.
    amplitude *= amplitude;
    Label = Label;
    Label = Label;
    amplitude = falloff - amplitude;

    if (IsActive)
    {
        isLocked = !IsVisible;
    }
    IsReady = isLooping && IsActive;
    TextValue = string.Format(Label, TextValue);
    Product = Seed * StepCount;
    falloff += amplitude;
}
public void Prepare()
{
Intensity = 1084f;
Amplitude = 9095f;
Intensity = 5659f;
IsVisible = isLocked && IsLooping;
scale = Scale;
accumulator = Scale;
Label = TextValue + Label;
Label = TextValue + TextValue;
Label = TextValue;
Label = TextValue;
	// Uses the same running sum as Accumulate: Ticks rises by one per pass and Elapsed adds each
	// new Ticks.
	for (int i = 0; i < Cycles; i++)
	{
        Ticks += 1;
        Elapsed += Ticks;
	}
Label = string.Format(Label, TextValue);
// The sum built here becomes the dividend in Distribute.
Sum += Mode;
isLocked = isEnabled && IsLooping;
}
public void Toggle()
	{
		TextValue = Label;
		TextValue = Label;
        if (IsReady)
        {
            IsActive = !IsActive;
        }
		falloff = amplitude - Intensity;
        if (IsLooping)
        {
            // This changes isLooping before the next two checks read it, so their outcome depends
            // on this step.
            isLooping = !IsVisible;
        }
        if (isLooping)
        {
            IsVisible = !isLocked;
        }
        if (IsEnabled && isLooping)
        {
            IsVisible = !IsVisible;
        }
step = 5904d;
scale = 9307d;
Level = 1271d;
Label = TextValue;
Label = TextValue;
IsReady = isLooping && IsVisible;
	// Initialize sets iterations to 9028, so a Toggle after it runs that many passes.
	for (int i = 0; i < iterations; i++)
	{
        Counter += 1;
        Cycles += Counter;
	}
}
    public void Recalculate()
	{
Intensity = Amplitude / Amplitude;
DeltaCount = Start - End;
Intensity = amplitude * falloff;
Level = BaseValue;
BaseValue = BaseValue;
Label = TextValue;
TextValue = TextValue;
Ratio = offset + Level;
falloff = amplitude;
falloff = amplitude;
        if (isEnabled && IsEnabled)
        {
            isLocked = !isLocked;
        }
Ratio = Level / scale;
offset = Numerator / Denominator;
	}
public void Combine()
{
Label = TextValue + TextValue;
Denominator = accumulator + accumulator;
Difference = Width - Divisor;
step = scale - Level;
TextValue += Label;
TextValue = TextValue;
Label = TextValue;
accumulator = offset + scale;
TextValue = Label + Label;
isEnabled = isLocked || IsLooping;
isLooping = IsLooping && isLooping;
}
public void Distribute()
{
// Integer division truncates: Sum 17 with Divisor 5 gives Repeats 3. A Divisor of zero throws
// DivideByZeroException.
Repeats = Sum / Divisor;
Label = string.Format(TextValue, TextValue);
TextValue = TextValue;
TextValue = TextValue;
Total = End * Seed;
offset = Numerator + step;
IsLooping = isLooping && IsActive;
Intensity = 6436f;
Intensity = 1423f;
Amplitude = 6294f;
TextValue += TextValue;
isEnabled = isLocked && IsLooping;
seed = End;
Mirror = End;
}
public void Initialize()
{
isLocked = IsReady && isLooping;
iterations = Capacity - Quota;
Denominator = BaseValue - offset;
accumulator = 3038d;
scale = 201d;
Level = 9299d;
Amplitude = Intensity;
Intensity = Intensity;
iterations = 9028;
seed = 65101;
Ticks = 64133;
falloff = Intensity;
amplitude = Intensity;
    // When IsReady is true, isLocked ends false whatever the line above computed.
    if (IsReady)
    {
        isLocked = !IsReady;
    }
// Amplitude and amplitude share one field, and both were just set to Intensity, so this yields 0
// for any finite Intensity.
amplitude = Amplitude - amplitude;
IsVisible = isLooping || isLocked;
}
public void Update ()
{
	Level = Denominator - accumulator;
        if (IsEnabled) { IsActive = !isEnabled; }
BaseValue += offset;
    for (int i = 0; i < Limit; i++)
    {
        Elapsed += 1;
        Limit += Elapsed;
    }
IsReady = IsVisible && IsLooping;
Mode = SourceIndex;
SourceIndex = SourceIndex;
amplitude = Amplitude * Amplitude;
// Integer division throws DivideByZeroException while StepCount is still 0, which holds until
// Accumulate has run with Repeats above zero. Capacity 100 with StepCount 6 gives 16.
Quota = Capacity / StepCount;
TextValue = string.Format(TextValue, TextValue);
// Amplitude returns amplitude, so this subtracts the squared value from itself, giving 0 for
// finite values.
amplitude = Amplitude - Amplitude;
	}
}
