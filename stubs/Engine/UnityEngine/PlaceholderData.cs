// Part of the UnityEngine stand-in: what a placeholder (missing scene or prefab data) holds in a script's fields.
// Unity fills a serialized field from the scene or prefab. A field of one of the game's own scripts (or an array of
// them) that the game's code assigns is taken to be handed in at run time (null in the prefab: a blank script there
// would run as a phantom); every other field is taken to come from the data. A missing array or list holds as many
// blank elements as the game's code reads by a constant (index, loop bound, count compared), at least one, and one that
// shows a list element by element (gifts[i] with list[i]) as many as one method of the game adds to lists of that kind
// at most (the gifts that PVPGameManager gives a result; after the slots that it skips, list[i - start]), one read with
// names that the class holds (btns[i] with btnNames[i]) one for each name; a list that the code adds to is the game's
// own, left as it is, but for a list of the script's own kind (a composite's parts, as UIComponent.children): the
// prefab lists its parts there, so a part added under it is linked in (not one that the whole's code shows and hides
// itself, as DinoSelectDialog its feed panel, or hides through a method of the part's own, as TowerEditDialog its info
// bubble, nor an element of a list that the code shows one by one). Blank children are laid out side by side, a little
// in front of their parent, so that each can be told apart and tapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	static class PlaceholderData
	{
		class Usage
		{
			public bool assigned, added, own, defaulted, toggles, shown, tapped;
			public bool toggled { get { return toggles && (shown || !tapped); } }	// field.show(): shown apart from its whole
			public int elements = 1, skipped;	// skipped: the slots before the list's first (gifts[i] with list[i - start])
			public Type shows;	// the element type of a list whose elements it shows, one by one (gifts[i] with list[i])
			public List<string> found = new List<string>();	// the paths it is set from (f = transform.Find(path).GetComponent<T>())
		}

		struct Op
		{
			public OpCode code;
			public int operand;	// a token, a local's index or a constant
		}

		static readonly Dictionary<Assembly, Dictionary<FieldInfo, Usage>> usages = new Dictionary<Assembly, Dictionary<FieldInfo, Usage>>();
		// component types that the game's code adds itself, and those whose GetComponent it uses for more than a presence check
		static readonly HashSet<Type> addedByCode = new HashSet<Type>(), fetched = new HashSet<Type>();
		static readonly Dictionary<Type, Type> concretes = new Dictionary<Type, Type>();
		// the arrays that a class makes itself in its field initializers, with their lengths (btnNames = new string[] {...})
		static readonly Dictionary<FieldInfo, int> made = new Dictionary<FieldInfo, int>();
		// the most elements that one method adds to lists of a kind (List<T>.Add calls)
		static readonly Dictionary<Type, int> adds = new Dictionary<Type, int>();
		static readonly Dictionary<short, OpCode> opcodes = typeof(OpCodes).GetFields(BindingFlags.Public | BindingFlags.Static)
			.Select(f => (OpCode)f.GetValue(null)).ToDictionary(o => o.Value);

		public static bool runtimeScript(FieldInfo field)
		{
			Type t = elementType(field.FieldType) ?? field.FieldType;
			return typeof(MonoBehaviour).IsAssignableFrom(t) && t.Assembly != typeof(MonoBehaviour).Assembly && usage(field).assigned;
		}

		// a list that the game's code fills itself
		public static bool runtimeList(FieldInfo field)
		{
			return usage(field).added;
		}

		// a script that the game's code adds at run time and only ever looks for (GetComponent<T>() != null): no prefab holds
		// it, so a placeholder doesn't make one up when asked
		public static bool addedAtRunTime(Type t)
		{
			if (t.Assembly == typeof(MonoBehaviour).Assembly)
				return false;
			lock (usages)
			{
				if (!usages.ContainsKey(t.Assembly))
					usages[t.Assembly] = scan(t.Assembly);
				return addedByCode.Contains(t) && !fetched.Contains(t);
			}
		}

		// a field that the code sets to the script's own component of its type (the prefab refers to that one too)
		public static bool ownComponent(FieldInfo field)
		{
			return usage(field).own;
		}

		// a field that the code fills itself when it is empty (`if (f == null) f = Resources.Load(...)`): the scene left it so
		public static bool defaultedByCode(FieldInfo field)
		{
			return usage(field).defaulted;
		}

		public static int elements(FieldInfo field)
		{
			Usage u = usage(field);
			int n;
			return u.shows != null && adds.TryGetValue(u.shows, out n) ? Math.Max(u.elements, n + u.skipped) : u.elements;
		}

		// where the k-th blank child of a placeholder stands: rows of eight, half a unit apart, in front of the parent;
		// a blank box to tap is a little smaller than that
		public const float spacing = 0.5f, boxSize = 0.45f;

		public static Vector3 slot(int k)
		{
			return new Vector3((k % 8 - 3.5f) * spacing, -(k / 8) * spacing, -0.01f);
		}

		// the placeholder names a blank after the field that holds it ("scrollContent", "accountResetDialog"), the scene by
		// what it is ("Content", "AccountResetDialog"): a name that ends both the field's name and its script's
		public static bool sceneName(string name, string field, Type script)
		{
			return field.EndsWith(name, StringComparison.OrdinalIgnoreCase) && script.Name.EndsWith(name, StringComparison.Ordinal);
		}

		// puts a script given to a placeholder in the own-kind list of the nearest placeholder script above it
		public static void link(Component part)
		{
			for (Transform t = part.transform.m_parent; t != null && t.gameObject.placeholder; t = t.m_parent)
				foreach (Component whole in t.gameObject.components)
				{
					if (showsItself(whole, part) || element(whole, part))
						return;
					foreach (FieldInfo f in ownKindLists(whole.GetType()))
						if (f.FieldType.GetGenericArguments()[0].IsInstanceOfType(part))
						{
							IList list = (IList)f.GetValue(whole);
							if (list != null && !list.Contains(part))
								list.Add(part);
							return;
						}
				}
		}

		// a part that the whole's code shows and hides itself (a field that holds it: the blank made for the field, or the
		// child that the code finds for it): not one of its listed parts
		static bool showsItself(Component whole, Component part)
		{
			string path = part.name;
			for (Transform t = part.transform.m_parent; t != null && t != whole.transform; t = t.m_parent)
				path = t.name + "/" + path;
			for (Type t = whole.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (f.FieldType == part.GetType() && usage(f).toggled && (part.name == f.Name || usage(f).found.Contains(path)))
						return true;
			return false;
		}

		// an element made for one of the whole's arrays or lists that the code shows one by one (StarDisplay.stars): the
		// code reaches it there (the gifts that the code only fills, as ExploreRewardsDialog.rewards, show with their whole)
		static bool element(Component whole, Component part)
		{
			FieldInfo f = whole.GetType().GetField(part.name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			Type e = f == null ? null : elementType(f.FieldType);
			return e != null && e.IsInstanceOfType(part) && usage(f).shown;
		}

		// a script of the game that lists its parts (a list of its own kind)
		public static bool composite(Type t)
		{
			return t.Assembly != typeof(MonoBehaviour).Assembly && ownKindLists(t).Any();
		}

		static IEnumerable<FieldInfo> ownKindLists(Type t)
		{
			return t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(f => f.FieldType.IsGenericType
				&& f.FieldType.GetGenericTypeDefinition() == typeof(List<>) && f.FieldType.GetGenericArguments()[0].IsAssignableFrom(t)
				&& typeof(Component).IsAssignableFrom(t));
		}

		static Type elementType(Type t)
		{
			return t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
		}

		static Usage usage(FieldInfo field)
		{
			Assembly a = field.DeclaringType.Assembly;
			Dictionary<FieldInfo, Usage> all;
			lock (usages)
			{
				if (!usages.TryGetValue(a, out all))
					usages[a] = all = scan(a);
			}
			Usage u;
			return all.TryGetValue(field, out u) ? u : new Usage();
		}

		// reads every method of the assembly once; a field initializer (in a constructor) doesn't count as assigning,
		// as the scene's data replaces it
		static Dictionary<FieldInfo, Usage> scan(Assembly a)
		{
			Dictionary<FieldInfo, Usage> all = new Dictionary<FieldInfo, Usage>();
			const BindingFlags any = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
			foreach (Type t in a.GetTypes())
				foreach (ConstructorInfo m in t.GetConstructors(any))
				{
					List<Op> ops = decode(m);
					for (int i = 1, n = -1; i < ops.Count; i++)
					{
						if (ops[i].code == OpCodes.Newarr && !constant(ops[i - 1], out n))
							n = -1;
						FieldInfo f = ops[i].code == OpCodes.Stfld && n >= 0 ? resolveField(m, ops[i].operand) : null;
						if (f != null && f.FieldType.IsArray)
						{
							made[f] = n;
							n = -1;
						}
					}
				}
			foreach (Type t in a.GetTypes())
				foreach (MethodInfo m in t.GetMethods(any))
				{
					List<Op> ops = decode(m);
					Dictionary<Type, int> added = new Dictionary<Type, int>();
					for (int i = 0; i < ops.Count; i++)
					{
						component(m, ops, i);
						if (isCall(m, ops[i], "Add"))
						{
							Type listed = listElement(m, ops[i]);
							added[listed] = (added.TryGetValue(listed, out int n) ? n : 0) + 1;
							adds[listed] = Math.Max(adds.TryGetValue(listed, out n) ? n : 0, added[listed]);
						}
						if (ops[i].code != OpCodes.Stfld && ops[i].code != OpCodes.Ldfld)
							continue;
						FieldInfo f = resolveField(m, ops[i].operand);
						if (f == null)
							continue;
						Usage u;
						if (!all.TryGetValue(f, out u))
							all[f] = u = new Usage();
						if (ops[i].code == OpCodes.Stfld)
						{
							u.assigned = true;
							// field = GetComponent<T>(): the script's own component
							u.own |= i >= 2 && ops[i - 2].code == OpCodes.Ldarg_0 && isNamedCall(m, ops[i - 1], "GetComponent");
							if (i >= 3 && ops[i - 3].code == OpCodes.Ldstr && isNamedCall(m, ops[i - 1], "GetComponent") && isMethod(m, ops[i - 2], "Find"))
								u.found.Add(m.Module.ResolveString(ops[i - 3].operand));
						}
						else if (i + 2 < ops.Count && ops[i + 1].code == OpCodes.Ldnull && isOperator(m, ops[i + 2], "op_Equality")
							&& ops.Skip(i + 3).Take(12).Any(o => o.code == OpCodes.Stfld && resolveField(m, o.operand) == f))
							u.defaulted = true;
						else if (elementType(f.FieldType) != null)
							read(m, ops, i, f, u);
						else
						{
							// field.show(): shown apart from its whole; but a button that it gives a tap handler and only hides (the
							// pen's Evolute) is one of its parts, shown with it
							MethodBase called = calledOn(m, ops, i, f.FieldType);
							u.toggles |= isNamedCall(m, ops[i + 1], "show") || isNamedCall(m, ops[i + 1], "hide") || showsOrHides(called);
							u.shown |= called != null && called.Name == "show";
							u.tapped |= called != null && called.Name == "GetComponent" && called.IsGenericMethod
								&& called.GetGenericArguments()[0].Name == "UIEventListener";
						}
					}
				}
			return all;
		}

		// AddComponent<T>() and GetComponent<T>() of the game's scripts; `GetComponent<T>() != null` is a presence check
		static void component(MethodInfo m, List<Op> ops, int at)
		{
			if (ops[at].code != OpCodes.Call && ops[at].code != OpCodes.Callvirt)
				return;
			MethodInfo target;
			try
			{
				target = m.Module.ResolveMethod(ops[at].operand, generics(m.DeclaringType), m.IsGenericMethod ? m.GetGenericArguments() : null) as MethodInfo;
			}
			catch (Exception)
			{
				return;
			}
			if (target == null || !target.IsGenericMethod || target.GetParameters().Length != 0)
				return;
			Type t = target.GetGenericArguments()[0];
			if (target.Name == "AddComponent")
				addedByCode.Add(t);
			else if (target.Name == "GetComponent" && !(at + 2 < ops.Count && ops[at + 1].code == OpCodes.Ldnull
				&& (isOperator(m, ops[at + 2], "op_Inequality") || isOperator(m, ops[at + 2], "op_Equality"))))
				fetched.Add(t);
		}

		static bool isOperator(MethodInfo m, Op op, string name)
		{
			try
			{
				return op.code == OpCodes.Call && m.Module.ResolveMethod(op.operand, generics(m.DeclaringType), m.IsGenericMethod ? m.GetGenericArguments() : null).Name == name;
			}
			catch (Exception)
			{
				return false;
			}
		}

		// what the code does with an array or list that it has just loaded (ops[at] = ldfld)
		static void read(MethodInfo m, List<Op> ops, int at, FieldInfo f, Usage u)
		{
			Op next = at + 1 < ops.Count ? ops[at + 1] : default(Op);
			Op after = at + 2 < ops.Count ? ops[at + 2] : default(Op);
			int k;
			if (at + 2 < ops.Count && isElement(m, after))
				u.shown |= calledOn(m, ops, at + 2, elementType(f.FieldType))?.Name == "show";	// list[i].show(): shown apart
			if (constant(next, out k) && (isElement(m, after)))
				u.elements = Math.Max(u.elements, k + 1);				// list[3]
			else if ((next.code == OpCodes.Ldlen || isCall(m, next, "get_Count")) && constant(ops[Math.Min(at + (after.code == OpCodes.Conv_I4 ? 3 : 2), ops.Count - 1)], out k))
				u.elements = Math.Max(u.elements, k);					// list.Count != 6
			else if (local(next, out k) && isElement(m, after))
			{
				for (int j = 0; j + 2 < ops.Count; j++)					// for (i = 0; i < 4; i++) list[i]
				{
					int l, bound;
					if (local(ops[j], out l) && l == k && constant(ops[j + 1], out bound) && isLess(ops[j + 2].code))
						u.elements = Math.Max(u.elements, bound);
					if (local(ops[j], out l) && l == k && isCall(m, ops[j + 1], "get_Item"))
						u.shows = listElement(m, ops[j + 1]);		// list[i]: it shows that list, as many as the code adds to one
					int start;
					if (local(ops[j], out l) && l == k && j + 3 < ops.Count && local(ops[j + 1], out start) && ops[j + 2].code == OpCodes.Sub
						&& isCall(m, ops[j + 3], "get_Item"))
					{
						u.shows = listElement(m, ops[j + 3]);		// list[i - start]: after the slots that the largest start skips
						for (int t = 0; t + 1 < ops.Count; t++)
							if (constant(ops[t], out bound) && stored(ops[t + 1]) == start)
								u.skipped = Math.Max(u.skipped, bound);
					}
					FieldInfo names = j > 0 && ops[j - 1].code == OpCodes.Ldfld ? resolveField(m, ops[j - 1].operand) : null;
					if (local(ops[j], out l) && l == k && isElement(m, ops[j + 1]) && names != null && made.TryGetValue(names, out bound))
						u.elements = Math.Max(u.elements, bound);		// btns[i] with btnNames[i]: one for each name
				}
			}
			for (int j = at + 1; j < ops.Count && j < at + 8; j++)		// list.Add(...)
			{
				if (ops[j].code == OpCodes.Ldfld || ops[j].code == OpCodes.Ldsfld)
					break;
				if (isCall(m, ops[j], "Add") || isCall(m, ops[j], "Insert") || isCall(m, ops[j], "AddRange"))
				{
					u.added = true;
					break;
				}
			}
		}

		static Type listElement(MethodInfo m, Op op)
		{
			return m.Module.ResolveMethod(op.operand, generics(m.DeclaringType), m.IsGenericMethod ? m.GetGenericArguments() : null).DeclaringType.GetGenericArguments()[0];
		}

		static bool isLess(OpCode c)
		{
			return c == OpCodes.Blt || c == OpCodes.Blt_S || c == OpCodes.Clt || c == OpCodes.Bge || c == OpCodes.Bge_S;
		}

		static bool isElement(MethodInfo m, Op op)
		{
			return op.code.Name.StartsWith("ldelem") || isCall(m, op, "get_Item");
		}

		static bool isCall(MethodInfo m, Op op, string name)
		{
			if (op.code != OpCodes.Callvirt && op.code != OpCodes.Call)
				return false;
			try
			{
				MethodBase target = m.Module.ResolveMethod(op.operand, generics(m.DeclaringType), m.IsGenericMethod ? m.GetGenericArguments() : null);
				return target.Name == name && target.DeclaringType.IsGenericType && target.DeclaringType.GetGenericTypeDefinition() == typeof(List<>);
			}
			catch (Exception)
			{
				return false;
			}
		}

		// a method of the part's own that only shows or hides it (UIInfoBubble.close: hide()); each method read once (scan
		// meets the same methods on many fields)
		static readonly Dictionary<MethodBase, bool> wrappers = new Dictionary<MethodBase, bool>();

		static bool showsOrHides(MethodBase method)
		{
			if (method == null || method.Name == "show" || method.Name == "hide" || method.DeclaringType.Assembly == typeof(MonoBehaviour).Assembly)
				return false;
			bool wraps;
			if (!wrappers.TryGetValue(method, out wraps))
			{
				List<Op> ops = decode(method).Where(o => o.code != OpCodes.Nop).ToList();
				wrappers[method] = wraps = ops.Count == 3 && ops[0].code == OpCodes.Ldarg_0 && ops[2].code == OpCodes.Ret
					&& (isNamedCall((MethodInfo)method, ops[1], "show") || isNamedCall((MethodInfo)method, ops[1], "hide"));
			}
			return wraps;
		}

		// the first method called on the field loaded at ops[at] (one of its own type's, after its arguments)
		static MethodBase calledOn(MethodInfo m, List<Op> ops, int at, Type type)
		{
			int depth = 1;	// the field's value, then what the code pushes over it
			for (int i = at + 1; i < ops.Count && i <= at + 24 && depth >= 1; i++)
			{
				OpCode code = ops[i].code;
				if (code == OpCodes.Callvirt || code == OpCodes.Call || code == OpCodes.Newobj)
				{
					MethodBase target;
					try
					{
						target = m.Module.ResolveMethod(ops[i].operand, generics(m.DeclaringType), m.IsGenericMethod ? m.GetGenericArguments() : null);
					}
					catch (Exception)
					{
						return null;
					}
					int args = target.GetParameters().Length;
					if (code != OpCodes.Newobj && !target.IsStatic && depth - args == 1)
						return target.DeclaringType.IsAssignableFrom(type) ? target : null;
					depth -= args + (code != OpCodes.Newobj && !target.IsStatic ? 1 : 0);
					depth += code == OpCodes.Newobj || target is MethodInfo mi && mi.ReturnType != typeof(void) ? 1 : 0;
					continue;
				}
				if (code.FlowControl == FlowControl.Branch || code.FlowControl == FlowControl.Cond_Branch || code.FlowControl == FlowControl.Return)
					return null;
				depth += pushes(code.StackBehaviourPush) - pops(code.StackBehaviourPop);
			}
			return null;
		}

		static int pops(StackBehaviour b)
		{
			switch (b)
			{
				case StackBehaviour.Pop0: return 0;
				case StackBehaviour.Pop1: case StackBehaviour.Popi: case StackBehaviour.Popref: return 1;
				case StackBehaviour.Popi_popi_popi: case StackBehaviour.Popref_popi_popi: case StackBehaviour.Popref_popi_popi8:
				case StackBehaviour.Popref_popi_popr4: case StackBehaviour.Popref_popi_popr8: case StackBehaviour.Popref_popi_popref:
				case StackBehaviour.Popref_popi_pop1: return 3;
				default: return 2;
			}
		}

		static int pushes(StackBehaviour b)
		{
			return b == StackBehaviour.Push0 ? 0 : b == StackBehaviour.Push1_push1 ? 2 : 1;
		}

		static bool isNamedCall(MethodInfo m, Op op, string name)
		{
			if (op.code != OpCodes.Callvirt && op.code != OpCodes.Call)
				return false;
			try
			{
				MethodBase target = m.Module.ResolveMethod(op.operand, generics(m.DeclaringType), m.IsGenericMethod ? m.GetGenericArguments() : null);
				return target.Name == name && target.GetParameters().Length == 0;
			}
			catch (Exception)
			{
				return false;
			}
		}

		static bool isMethod(MethodInfo m, Op op, string name)
		{
			try
			{
				return (op.code == OpCodes.Callvirt || op.code == OpCodes.Call) && m.Module.ResolveMethod(op.operand, generics(m.DeclaringType), m.IsGenericMethod ? m.GetGenericArguments() : null).Name == name;
			}
			catch (Exception)
			{
				return false;
			}
		}

		static bool constant(Op op, out int k)
		{
			short v = op.code.Value;
			k = -1;
			if (v >= OpCodes.Ldc_I4_0.Value && v <= OpCodes.Ldc_I4_8.Value)
				k = v - OpCodes.Ldc_I4_0.Value;
			else if (op.code == OpCodes.Ldc_I4_S || op.code == OpCodes.Ldc_I4)
				k = op.operand;
			return k >= 0;
		}

		static bool local(Op op, out int index)
		{
			short v = op.code.Value;
			index = -1;
			if (v >= OpCodes.Ldloc_0.Value && v <= OpCodes.Ldloc_3.Value)
				index = v - OpCodes.Ldloc_0.Value;
			else if (op.code == OpCodes.Ldloc_S || op.code == OpCodes.Ldloc)
				index = op.operand;
			return index >= 0;
		}

		static int stored(Op op)
		{
			short v = op.code.Value;
			if (v >= OpCodes.Stloc_0.Value && v <= OpCodes.Stloc_3.Value)
				return v - OpCodes.Stloc_0.Value;
			return op.code == OpCodes.Stloc_S || op.code == OpCodes.Stloc ? op.operand : -1;
		}

		static Type[] generics(Type t)
		{
			return t.IsGenericType ? t.GetGenericArguments() : null;
		}

		static FieldInfo resolveField(MethodBase m, int token)
		{
			try
			{
				return m.Module.ResolveField(token, generics(m.DeclaringType), m.IsGenericMethod ? m.GetGenericArguments() : null);
			}
			catch (ArgumentException)
			{
				return null;
			}
		}

		static List<Op> decode(MethodBase m)
		{
			List<Op> ops = new List<Op>();
			byte[] il = m.GetMethodBody()?.GetILAsByteArray();
			if (il == null)
				return ops;
			for (int i = 0; i < il.Length;)
			{
				short value = il[i] == 0xFE && i + 1 < il.Length ? (short)(0xFE00 | il[i + 1]) : il[i];
				OpCode code;
				if (!opcodes.TryGetValue(value, out code))
					break;
				i += code.Size;
				int size = operandSize(code, il, i);
				int operand = size == 1 ? (code.OperandType == OperandType.ShortInlineI ? (sbyte)il[i] : il[i])
					: size == 2 ? BitConverter.ToUInt16(il, i) : size >= 4 ? BitConverter.ToInt32(il, i) : 0;
				ops.Add(new Op { code = code, operand = operand });
				i += size;
			}
			return ops;
		}

		static int operandSize(OpCode op, byte[] il, int at)
		{
			switch (op.OperandType)
			{
				case OperandType.InlineNone: return 0;
				case OperandType.ShortInlineBrTarget: case OperandType.ShortInlineI: case OperandType.ShortInlineVar: return 1;
				case OperandType.InlineVar: return 2;
				case OperandType.InlineI8: case OperandType.InlineR: return 8;
				case OperandType.InlineSwitch: return 4 + 4 * BitConverter.ToInt32(il, at);
				default: return 4;
			}
		}

		static int depth(Type t)
		{
			int d = 0;
			for (; t != null; t = t.BaseType)
				d++;
			return d;
		}

		// the script a placeholder holds for an abstract script type: the one that shares the object's (prefab's) name, as
		// the game's prefabs are named after their script ("EvoWorkshop_001(Clone)" -> EvoWorkshop), else the plainest
		// concrete one of the game (nearest the abstract one, then with the fewest fields)
		public static Type concreteScript(Type t, string objectName)
		{
			string name = Regex.Replace(objectName, @"(_\d+)?(\(Clone\))*$", "");
			Type named = t.Assembly.GetType(name);
			if (named != null && t.IsAssignableFrom(named) && !named.IsAbstract)
				return named;
			Type c;
			lock (concretes)
			{
				if (!concretes.TryGetValue(t, out c))
					concretes[t] = c = t.Assembly.GetTypes().Where(x => t.IsAssignableFrom(x) && !x.IsAbstract && !x.ContainsGenericParameters)
						.OrderBy(x => depth(x)).ThenBy(x => x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Length).ThenBy(x => x.Name)
						.FirstOrDefault();
			}
			return c;
		}
	}
}
