/// <summary>
/// Time step handed to the joints' solver methods: Dt is the step in seconds, DtRatio the ratio of
/// this step to the previous one, which scales warm-start impulses (0 on the first step).
/// </summary>
public struct SolverData
{
    public float Dt;
    public float DtRatio;
}
