using UnityEngine;
using System;

namespace APItype
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequestingData : Attribute 
	{
	    public RequestingData () {}
	}

	
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class InformServerWithACK : Attribute 
	{
	    public InformServerWithACK () {}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class InformServerWithoutACK : Attribute 
	{
	    public InformServerWithoutACK () {}
	}
}
