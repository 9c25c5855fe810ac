// Stands in for spine-csharp 2.x ExposedList<T>: a list whose backing array (Items) and Count are open to the caller.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Spine {
	public class ExposedList<T> : IEnumerable<T> {
		public T[] Items = new T[4];
		public int Count;

		public void Add(T item) {
			if (Count == Items.Length) Array.Resize(ref Items, Items.Length * 2);
			Items[Count++] = item;
		}

		public IEnumerator<T> GetEnumerator() {
			for (int i = 0; i < Count; i++) yield return Items[i];
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
	}
}
