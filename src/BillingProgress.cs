/// <summary>
/// Four states of a billing request: idle, in progress, succeeded, failed.
/// </summary>
public enum BillingProgress
{
	Idle,
	InProgress,
	Sucessful,
	Failed
}
