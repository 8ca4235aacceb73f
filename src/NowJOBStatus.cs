/// <summary>
/// クラスごとの現在のレベルと累計経験値
/// </summary>
public class NowJOBStatus
{
	public JOBCONDICION Jobid;

	public int Joblevel = 1;

	public int JobExp;
}
