// Stands in for UnityEngine's Java bridge (AndroidJavaObject, AndroidJavaClass) of an Android player. There is no Java
// here: a class name reaches the plain stand-in of that Java class, a C# static class of this assembly marked
// [JavaClass("its.java.Name")] (stubs/Engine/SDKs), and CallStatic calls its static method of that name.
// UnityPlayer.UnitySendMessage is how such a class answers the game: a message to a named GameObject.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		internal Type javaClass;

		public void CallStatic(string methodName, params object[] args)
		{
			MethodInfo m = javaClass.GetMethod(methodName, BindingFlags.Public | BindingFlags.Static);
			if (m == null || m.GetParameters().Length != args.Length)
				throw new Exception("java.lang.NoSuchMethodError: no static method \"" + methodName + "\" with " + args.Length + " arguments");
			m.Invoke(null, args);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
		{
			javaClass = typeof(AndroidJavaClass).Assembly.GetTypes()
				.FirstOrDefault(t => t.GetCustomAttribute<JavaClassAttribute>()?.name == className);
			if (javaClass == null)
				throw new Exception("java.lang.ClassNotFoundException: " + className);
		}
	}

	// the Java class that a stand-in class stands in for
	[AttributeUsage(AttributeTargets.Class)]
	internal sealed class JavaClassAttribute : Attribute
	{
		public readonly string name;

		public JavaClassAttribute(string name) { this.name = name; }
	}

	// com.unity3d.player.UnityPlayer.UnitySendMessage: the message goes to every script of the named object
	internal static class UnityPlayer
	{
		public static void UnitySendMessage(string gameObjectName, string methodName, string message)
		{
			GameObject target = GameObject.Find(gameObjectName);
			if (target == null)
				Debug.Log("UnitySendMessage: no GameObject " + gameObjectName);
			else
				target.SendMessage(methodName, message, SendMessageOptions.DontRequireReceiver);
		}
	}
}
