/// <summary>
/// Steers a float value within fixed bounds, one Advance call at a time, toward the point where a
/// sampled reading reaches a target window. The caller must set the sample before each Advance
/// call. Advance itself copies the sample into lastSample, so if the sample is not updated the next
/// step is zero.
/// </summary>
internal sealed class RampController
{
	public RampController(long rotationSpeed, float rotationPower, int minValue, int maxValue, int initialValue)
	{
		bool hasRotationSpeed = rotationSpeed != 0;
		SetFirstStep(true);
		SetStep(10f);

		min = minValue;
		max = maxValue;
		SetCurrent(MathUtils.aglg(initialValue, minValue, maxValue));
		SetPrevious(GetCurrent());

		// The window comes from rotationSpeed when it is nonzero, otherwise from rotationPower
		// when it is positive, and otherwise defaults to 40. HasWindow is true only in the first
		// case.
		window = hasRotationSpeed ? rotationSpeed : rotationPower > 0f ? rotationPower : 40f;
		SetSample(0d);
		SetLastSample(0d);

		hasWindow = hasRotationSpeed;
	}

	private bool firstStep;
	public bool GetFirstStep() => firstStep;
	public void SetFirstStep(bool a) => firstStep = a;

	private float step;
	public float GetStep() => step;
	public void SetStep(float a) => step = a;

	private float current;
	public float GetCurrent() => current;
	public void SetCurrent(float a) => current = a;

	private float previous;
	public float GetPrevious() => previous;
	public void SetPrevious(float a) => previous = a;

	private readonly float min;
	public float GetMin() => min;

	private readonly float max;
	public float GetMax() => max;

	private double sample;
	public double GetSample() => sample;
	public void SetSample(double a) => sample = a;

	private double lastSample;
	public double GetLastSample() => lastSample;
	public void SetLastSample(double a) => lastSample = a;

	private readonly double window;
	public double GetWindow() => window;

	private readonly bool hasWindow;
	public bool HasWindow() => hasWindow;

	public float Advance()
	{
		float rotateDegrees;
		// On the first call no earlier sample exists, so the value moves by the initial step of
		// 10, negated when the sample is already above the window.
		if (GetFirstStep())
		{
			rotateDegrees = GetSample() > GetWindow() ? -GetStep() : GetStep();
			SetFirstStep(false);
		}
		else if (GetSample() != GetLastSample())
		{
			// Secant step: with window 40, sample 30, lastSample 20, previous 5 and current 10,
			// the result is (40-30)/(20-30)*(5-10), which gives 5.
			rotateDegrees = (float)((GetWindow() - GetSample()) / (GetLastSample() - GetSample()) * (GetPrevious() - GetCurrent()));
		}
		else
		{
			rotateDegrees = 0;
		}

		SetStep(MathUtils.aglg(rotateDegrees, -30f, 30f));
		// Previous and lastSample must be saved before current changes, so that the next call's
		// differences span exactly this step.
		SetPrevious(GetCurrent());
		SetLastSample(GetSample());
		SetCurrent(MathUtils.aglg(GetCurrent() + GetStep(), GetMin(), GetMax()));
		
		return GetCurrent();
	}
}
