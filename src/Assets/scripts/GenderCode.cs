namespace yIRCData
{
	// PeopleInfoObject.gender: 1 boy, 2 girl (DatabaseManager.createFirstName); Max is past the last one, for Random.Range
	public enum GenderCode
	{
		Boy = 1,
		Max = 3,
	}
}
