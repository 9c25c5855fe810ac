namespace yIRCData
{
	// House.profitType codes
	public enum ProfitCode
	{
		// a lot whose building is still under construction (DatabaseManager.ProfitType.constructing)
		FREE = (int)DatabaseManager.ProfitType.constructing,
	}
}
