/*
 * Member-less attributes that tag a command's wrapper class by kind of server call: reading data,
 * or informing the server with or without an acknowledgement. AllowMultiple lets one class carry
 * several.
 */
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

// the same marks as one attribute, on the DBC extension methods: [APItype(RequestingData=true)], [APItype(InformServerWithoutACK=true)], ...
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = true)]
public class APItypeAttribute : Attribute
{
	/// <summary>
	/// Each flag mirrors the marker attribute of the same name.
	/// </summary>
	public bool RequestingData { get; set; }
	public bool InformServerWithACK { get; set; }
	public bool InformServerWithoutACK { get; set; }
}
