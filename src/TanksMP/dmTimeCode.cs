namespace TanksMP
{
	public static class dmTimeCode
	{
		// Timer hidden and frozen; countdowns stop at 0 and never reach it.
		public const int hideAndStopTime = -1;
	}
}
