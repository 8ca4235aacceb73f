/// <summary>
/// 職業 (job_id の十の位)
/// </summary>
public enum JOB_TYPE
{
	COMMON,
	FIGHTER,
	NINJA,
	ELF,
	PRIEST,
}
