/// <summary>
/// Steers a float position, starting from the iteration count and bounded by the minimum and
/// maximum counts, so that a measured progress value approaches the duration. Callers store each
/// new measurement with SetProgress before calling Advance. Advance copies the current position and
/// progress into the previous pair and moves the position by a new step.
/// </summary>
internal sealed class ValueAnimator
{
    private bool resetPending;
    private float step;
    private float position;
    private float previousPosition;
    private readonly float min;
    private readonly float max;
    private double progress;
    private double previousProgress;
    private readonly double duration;
    private readonly bool timed;

    public ValueAnimator(long dragValue, float defaultDragValue, int minimumNumberOfIterations, int maximumNumberOfIterations, int numberOfIterations)
    {
        // A nonzero dragValue becomes the duration and marks the animator as timed; otherwise a
        // positive default is used, else 40.
        bool isDragValueSpecified = dragValue != 0;

        SetResetPending(true);
        SetStep(10f);
        min = minimumNumberOfIterations;
        max = maximumNumberOfIterations;
        SetPosition(AbsDifferenceSums.vtp(numberOfIterations, minimumNumberOfIterations, maximumNumberOfIterations));
        SetPreviousPosition(GetPosition());
        duration = isDragValueSpecified ? dragValue : defaultDragValue > 0f ? defaultDragValue : 40f;
        SetProgress(0d);
        SetPreviousProgress(0d);
        timed = isDragValueSpecified;
    }

    public bool IsResetPending()
    {
        return resetPending;
    }

    public void SetResetPending(bool value)
    {
        resetPending = value;
    }

    public float GetStep()
    {
        return step;
    }

    public void SetStep(float value)
    {
        step = value;
    }

    public float GetPosition()
    {
        return position;
    }

    public void SetPosition(float value)
    {
        position = value;
    }

    public float GetPreviousPosition()
    {
        return previousPosition;
    }

    public void SetPreviousPosition(float value)
    {
        previousPosition = value;
    }

    public float GetMin()
    {
        return min;
    }

    public float GetMax()
    {
        return max;
    }

    public double GetProgress()
    {
        return progress;
    }

    public void SetProgress(double value)
    {
        progress = value;
    }

    public double GetPreviousProgress()
    {
        return previousProgress;
    }

    public void SetPreviousProgress(double value)
    {
        previousProgress = value;
    }

    public double GetDuration()
    {
        return duration;
    }

    public bool IsTimed()
    {
        return timed;
    }

    public float Advance()
    {
        float nextTotalValue;
        if (IsResetPending())
        {
            // The first step after a reset keeps the current step's size, turning it negative if
            // progress already exceeds the duration.
            nextTotalValue = GetProgress() > GetDuration() ? -GetStep() : GetStep();
            SetResetPending(false);
        }
        else
        {
            if (GetProgress() != GetPreviousProgress())
                nextTotalValue = (float)((GetDuration() - GetProgress()) / (GetPreviousProgress() - GetProgress()) * (GetPreviousPosition() - GetPosition()));
            else
                nextTotalValue = 0f;
        }

        // The step goes through AbsDifferenceSums.vtp with bounds -30 and 30, and the new position
        // with min and max.
        SetStep(AbsDifferenceSums.vtp(nextTotalValue, -30f, 30f));
        SetPreviousPosition(GetPosition());
        SetPreviousProgress(GetProgress());
        SetPosition(AbsDifferenceSums.vtp(GetPosition() + GetStep(), GetMin(), GetMax()));

        return GetPosition();
    }
}
