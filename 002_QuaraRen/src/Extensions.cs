using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using System.Dynamic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace QuaraRen
{
	public static partial class Extensions
	{

		#region General Extensions

		#region String Extensions

		/// <summary>Checks if string is one of items.</summary>
		/// <param name="value">String to check</param>
		/// <param name="list">Items to chec7k</param>
		/// <returns>True or false</returns>
		public static bool InList(this string value, params string[] list)
		{
			// Uses ordinal, case-sensitive string equality, so "abc" does not match "ABC". A null
			// value throws on the first item, but an empty list returns false without touching the
			// value.
			foreach (var item in list)
				if (value.Equals(item))
					return true;
			return false;
		}

		#endregion

		#region Reflection Extensions

		/// <summary>Gets current property name - WITHOUT any hardcoded name!</summary>
		/// <typeparam name="T">Type containing property</typeparam>
		/// <typeparam name="R">Property return type</typeparam>
		/// <param name="obj">Object instance on which the property call is invoked</param>
		/// <param name="expr">Method call expression to eval</param>
		/// <returns>Type property name</returns>
		public static string MemberName<T, R>(this T obj, Expression<Func<T, R>> expr)
		{
			// Only a direct member access is accepted. A lambda whose body is a boxing conversion,
			// such as x => x.IntProp typed as object, arrives as a Convert node and throws here.
			var me = expr.Body as MemberExpression;
			if (object.ReferenceEquals(null, me))
				throw new InvalidOperationException("Expression must be a member access expression");

			return me.Member.Name;
		}

		/// <summary>Gets property info.</summary>
		/// <typeparam name="TSource">Type containing property</typeparam>
		/// <typeparam name="TProperty">Property type</typeparam>
		/// <param name="source">Source object</param>
		/// <param name="propertyLambda">Property to get info of</param>
		/// <returns>Property info</returns>
		public static PropertyInfo GetPropertyInfo<TSource, TProperty>(this TSource source, Expression<Func<TSource, TProperty>> propertyLambda)
		{
			var type = typeof(TSource);

			var member = propertyLambda.Body as MemberExpression;
			if (member == null)
				throw new ArgumentException
					(string.Format("Expression '{0}' refers to a method, not a property.", propertyLambda.ToString()));

			var propInfo = member.Member as PropertyInfo;
			if (propInfo == null)
				throw new ArgumentException
					(string.Format("Expression '{0}' refers to a field, not a property.", propertyLambda.ToString()));

			// ReflectedType is the type the member was looked up through. Accepting subclasses
			// lets a lambda on a derived type pass when the property was resolved via that type or
			// a base of it.
			if (type != propInfo.ReflectedType &&
				!type.IsSubclassOf(propInfo.ReflectedType))
				throw new ArgumentException
					(string.Format("Expression '{0}' refers to a property that is not from type {1}.", propertyLambda.ToString(), type));

			return propInfo;
		}

		#endregion

		#region Deep Clone Extensions

		/// <summary>Performs a deep clone with binary serializer under the hood. The target object needs to be serializable.</summary>
		/// <typeparam name="T">Any Serializable type</typeparam>
		/// <param name="obj">Soruce to be deeply cloned</param>
		/// <returns>A deep clone</returns>
		public static T DeepClone<T>(this T obj)
		{
			// Every object in the graph must be marked serializable or Serialize throws. Delegates
			// and event subscribers reachable from the object are copied along with it.
			using (var stream = new MemoryStream())
			{
				var formatter = new BinaryFormatter();
				formatter.Serialize(stream, obj);
				// The stream has to be rewound after writing, otherwise Deserialize starts at the
				// end and fails.
				stream.Position = 0;
				return (T)formatter.Deserialize(stream);
			}
		}

		#endregion

		#region Serializaion To/From XML Extensions

		/// <summary>Serializes to XML using byte order mask.</summary>
		/// <typeparam name="T">Source type</typeparam>
		/// <param name="value">Source object</param>
		/// <returns>XML string</returns>
		public static string SerializeToXml<T>(this T value)
		{
			// A null input returns null rather than an empty document. DeserializeFromXml mirrors
			// this by returning default for null or empty text.
			if (value == null)
				return null;

			var serializer = new XmlSerializer(typeof(T));

			var settings = new XmlWriterSettings();
			// This is little-endian UTF-16 with a byte order mark. A StringWriter reports UTF-16
			// itself, so the declaration states utf-16 whatever encoding is set here.
			settings.Encoding = new UnicodeEncoding(false, true);
			settings.Indent = true;
			settings.OmitXmlDeclaration = false;

			using (var strwriter = new StringWriter())
			{
				// The XmlWriter must be disposed before reading the StringWriter so that buffered
				// output is flushed into it.
				using (var writer = XmlWriter.Create(strwriter, settings))
					serializer.Serialize(writer, value);
				return strwriter.ToString();
			}
		}

		/// <summary>Deserializes XML to type T.</summary>
		/// <typeparam name="T">Source type</typeparam>
		/// <param name="xml">The XML source</param>
		/// <returns>Deerialized object</returns>
		public static T DeserializeFromXml<T>(this string xml)
		{
			if (string.IsNullOrEmpty(xml))
				return default(T);

			var serializer = new XmlSerializer(typeof(T));

			var settings = new XmlReaderSettings();
			using (var strreader = new StringReader(xml))
			{
				using (var reader = XmlReader.Create(strreader, settings))
					return (T)serializer.Deserialize(reader);
			}
		}

		#endregion

		#region Decimal Extensions

		/// <summary>Normalizes decimal by reseting the trailing zeros.</summary>
		/// <param name="value">Number to normalize</param>
		/// <returns>Normalized number</returns>
		public static decimal Normalize(this decimal value)
		{
			// Dividing by one with thirty-three scale digits makes decimal drop trailing zeros
			// from the result. For example, 2.500m becomes 2.5m, with the same value but a
			// different scale and ToString output.
			return value / 1.000000000000000000000000000000000m;
		}

		#endregion

		#region General Collection Extensions

		/// <summary>Transforms any arbitrary enumerable to an instance of observable collection.</summary>
		/// <typeparam name="T">Collection item type</typeparam>
		/// <param name="coll">Source enumreable</param>
		/// <returns>Observable collection</returns>
		public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> coll)
		{
			var c = new ObservableCollection<T>();
			foreach (var el in coll)
				c.Add(el);
			return c;
		}

		#endregion

		#region Searching Extensions

		/// <summary>Performs binary search by key selector and comparison statement (no need for lkey to be IComparable&lt;T&gt; only).</summary>
		/// <typeparam name="T">Any type</typeparam>
		/// <typeparam name="TKey">Any key type</typeparam>
		/// <param name="list">Srouce list to search</param>
		/// <param name="lcomparer">Comparison lambda</param>
		/// <param name="keySelector">Selector of a key field</param>
		/// <param name="key">Key to search by</param>
		/// <returns>Node where key matches, throws <see cref="InvalidOperationException"/> if not matchting element is found</returns>
		public static T BinarySearch<T, TKey>(this IList<T> list, Comparison<TKey> lcomparer, Func<T, TKey> keySelector, TKey key)
		{
			// All overloads funnel into one private worker, passing null for whichever comparison
			// form is not supplied. Both null means the key's own IComparable is used. The list
			// must already be sorted by the selected key.
			return list.BinarySearch(null, lcomparer, keySelector, key);
		}

		/// <summary>Performs binary search by key selector and comparer (no need for key to be IComparable&lt;T&gt; only).</summary>
		/// <typeparam name="T">Any type</typeparam>
		/// <typeparam name="TKey">Any key type</typeparam>
		/// <param name="list">Srouce list to search</param>
		/// <param name="comparer">A comparer object</param>
		/// <param name="keySelector">Selector of a key field</param>
		/// <param name="key">Key to search by</param>
		/// <returns>Node where key matches, throws <see cref="InvalidOperationException"/> if not matchting element is found</returns>
		public static T BinarySearch<T, TKey>(this IList<T> list, IComparer<TKey> comparer, Func<T, TKey> keySelector, TKey key)
		{
			return list.BinarySearch(comparer, null, keySelector, key);
		}

		/// <summary>Performs binary search by key selector (key is IComparable&lt;T&gt;).</summary>
		/// <typeparam name="T">Any type</typeparam>
		/// <typeparam name="TKey">Any key type</typeparam>
		/// <param name="list">Srouce list to search</param>
		/// <param name="keySelector">Selector of a key field</param>
		/// <param name="key">Key to search by</param>
		/// <returns>Node where key matches, throws <see cref="InvalidOperationException"/> if not matchting element is found</returns>
		public static T BinarySearch<T, TKey>(this IList<T> list, Func<T, TKey> keySelector, TKey key) where TKey : IComparable<TKey>
		{
			return list.BinarySearch(null, null, keySelector, key);
		}

		/// <summary>Performs binary search by key selector and comparison statement (no need for lkey to be IComparable&lt;T&gt; only).</summary>
		/// <typeparam name="T">Any type</typeparam>
		/// <typeparam name="TKey">Any key type</typeparam>
		/// <param name="list">Srouce list to search</param>
		/// <param name="lcomparer">Comparison lambda</param>
		/// <param name="keySelector">Selector of a key field</param>
		/// <param name="key">Key to search by</param>
		/// <returns>Node where key matches or null if not found</returns>
		public static T BinarySearchOrDefault<T, TKey>(this IList<T> list, Comparison<TKey> lcomparer, Func<T, TKey> keySelector, TKey key)
		{
			// Only InvalidOperationException, which the throwing form uses for not found, is
			// turned into default. Other exceptions from the selector or comparer still propagate.
			try
			{
				return list.BinarySearch(null, lcomparer, keySelector, key);
			}
			catch (InvalidOperationException)
			{
				return default(T);
			}
		}

		/// <summary>Performs binary search by key selector and comparer (no need for key to be IComparable&lt;T&gt; only).</summary>
		/// <typeparam name="T">Any type</typeparam>
		/// <typeparam name="TKey">Any key type</typeparam>
		/// <param name="list">Srouce list to search</param>
		/// <param name="comparer">A comparer object</param>
		/// <param name="keySelector">Selector of a key field</param>
		/// <param name="key">Key to search by</param>
		/// <returns>Node where key matches or null if not found</returns>
		public static T BinarySearchOrDefault<T, TKey>(this IList<T> list, IComparer<TKey> comparer, Func<T, TKey> keySelector, TKey key)
		{
			try
			{
				return list.BinarySearch(comparer, null, keySelector, key);
			}
			catch (InvalidOperationException)
			{
				return default(T);
			}
		}

		/// <summary>Performs binary search by key selector (key is IComparable&lt;T&gt;).</summary>
		/// <typeparam name="T">Any type</typeparam>
		/// <typeparam name="TKey">Any key type</typeparam>
		/// <param name="list">Srouce list to search</param>
		/// <param name="keySelector">Selector of a key field</param>
		/// <param name="key">Key to search by</param>
		/// <returns>Node where key matches or default if not found</returns>
		public static T BinarySearchOrDefault<T, TKey>(this IList<T> list, Func<T, TKey> keySelector, TKey key) where TKey : IComparable<TKey>
		{
			try
			{
				return list.BinarySearch(null, null, keySelector, key);
			}
			catch (InvalidOperationException)
			{
				return default(T);
			}
		}

		/// <summary>Shared worker of the BinarySearch overloads: uses lcomparer, else comparer, else the key's default comparer.</summary>
		private static T BinarySearch<T, TKey>(this IList<T> list, IComparer<TKey> comparer, Comparison<TKey> lcomparer, Func<T, TKey> keySelector, TKey key)
		{
			if (lcomparer == null)
				lcomparer = (comparer ?? Comparer<TKey>.Default).Compare;
			int lo = 0, hi = list.Count - 1;
			while (lo <= hi)
			{
				int mid = lo + (hi - lo) / 2;
				int cmp = lcomparer(keySelector(list[mid]), key);
				if (cmp == 0)
					return list[mid];
				if (cmp < 0)
					lo = mid + 1;
				else
					hi = mid - 1;
			}
			throw new InvalidOperationException("No element matches the key.");
		}

		#endregion

		#region Object Context Extensions

		/// <summary>Gets the underlying object context of a DB context.</summary>
		/// <param name="context">Context object</param>
		/// <returns>Object context</returns>
		public static ObjectContext GetObjectContext(this DbContext context)
		{
			// DbContext implements IObjectContextAdapter explicitly, so the cast is required to
			// reach ObjectContext.
			return ((IObjectContextAdapter)context).ObjectContext;
		}

		#endregion

		#region LocalNC Extensions

		/// <summary>Gets DB context's Local property convertd to an observable collection of a given type.</summary>
		/// <typeparam name="TContext">Type of the context</typeparam>
		/// <typeparam name="TEntity">Entiy type</typeparam>
		/// <param name="context">Context object</param>
		/// <param name="expression">Mapping expression</param>
		/// <returns>Observable collection</returns>
		public static ObservableCollection<TEntity> LocalNC<TContext, TEntity>(this TContext context, Expression<Func<TContext, DbSet<TEntity>>> expression)
			where TContext : DbContext
			where TEntity : class
		{
			var bodyExp = expression.Body;
			var me = bodyExp as MemberExpression;
			if (me == null)
				throw new InvalidOperationException("The lambda cannot be converted into a local entity set.");

			var memi = me.Member;
			var pi = memi as PropertyInfo;
			if (pi == null)
				throw new InvalidOperationException("The lambda cannot be converted into a local entity set.");

			var declaringType = pi.DeclaringType;
			var contextType = typeof(TContext);
			// This is an exact type match. A DbSet property inherited from a base context class is
			// rejected even though the context instance owns it.
			if (declaringType != contextType)
				throw new InvalidOperationException("The property does not live inside the expected context.");

			var dbsetObj = pi.GetValue(context, null);

			var dbset = (DbSet<TEntity>)dbsetObj;

			/* https://github.com/aspnet/EntityFramework/issues/5011
			   Perf: Slow performance of DbSet<>.Local when there are many entities in the DbSet */
			var auto = context.Configuration.AutoDetectChangesEnabled;
			try
			{
				context.Configuration.AutoDetectChangesEnabled = false;
				var local = dbset.Local;
				return local;
			}
			finally
			{
				// Restore the caller's setting even if reading Local throws, so the context is not
				// left with change detection disabled.
				context.Configuration.AutoDetectChangesEnabled = auto;
			}
		}

		#endregion

		#region Unified Event Invoking

        /// <summary>Invokes event with parameters i.e. an object upon which the invocation will take place and event arguments.</summary>
		/// <typeparam name="TEventArgs">Type of EventArgs parameter to pass</typeparam>
		/// <param name="obj">Object onto which invokation will take place</param>
		/// <param name="eventName">Event/handler name</param>
		/// <param name="eventArgs">Event arguments to pass to the method - NOTE! The first parameter of the method MUST be &lt;this&gt; which is passed automatically! Then, the second parameter of the method invocation will be of type TEventArgs.</param>
        /// <returns>False if no event field with the given name is found, otherwise true</returns>
		internal static bool RaiseEvent<TEventArgs>(this object obj, string eventName, TEventArgs eventArgs) where TEventArgs : EventArgs
		{
			Type current = null;

			FieldInfo field = null;
			// Walk up from the runtime type, because a field-like event's backing field is private
			// to the class that declares it and GetField does not return private fields of base
			// types.
			while (field == null)
			{
				// The first pass starts at the object's own type. Later passes move to the base
				// type until none remains.
				current = current != null ? current.BaseType : obj.GetType();

				// loop till the object upon which the invocation will take place exhases the hierarchy
				if (current == null)
					return false;

				// A field-like event's backing field is named like the event. Events with custom
				// add and remove accessors keep their handlers in a field named "_" + the event.
				field = current.GetField(eventName, BindingFlags.Instance | BindingFlags.NonPublic)
					?? current.GetField("_" + eventName, BindingFlags.Instance | BindingFlags.NonPublic);
			}

			// A null field means there are no subscribers. The method still returns true, because
			// the field exists.
			MulticastDelegate multicast = (MulticastDelegate)field.GetValue(obj);
			Delegate[] delegates = multicast != null ? multicast.GetInvocationList() : null;

			if (delegates != null)
				foreach (Delegate del in delegates)
				{
					MethodInfo method = del.Method;
					// Each handler is invoked through reflection with (sender, args), so handler
					// exceptions arrive wrapped in TargetInvocationException. Return values are
					// discarded.
					var result = method.Invoke(del.Target, new object[] { obj, eventArgs });
				}

			return true;
		}

		#endregion

		#region Streams

		/// <summary>Zips the bytes array.</summary>
		/// <param name="bytes">The bytes to zip.</param>
		/// <returns>zipped bytes array</returns>
		public static byte[] Zip(this byte[] bytes)
		{
			using (var inputStream = new MemoryStream(bytes))
			using (var outputStraem = new MemoryStream())
			{
				// The GZipStream must be disposed before ToArray so that the final compressed
				// block and the gzip footer are written to the output.
				using (var zippedStream = new GZipStream(outputStraem, CompressionMode.Compress))
					inputStream.CopyTo(zippedStream);
				return outputStraem.ToArray();
			}
		}

		/// <summary>Zips the specified string.</summary>
		/// <param name="str">The string to zip.</param>
		/// <param name="encoding">The encoding - by default UTF8 will be used.</param>
		/// <returns>zipped bytes array</returns>
		public static byte[] Zip(this string str, Encoding encoding = null)
		{
			// Defaults to UTF-8. Unzip must use the same encoding that Zip used to produce the
			// same text.
			if (encoding == null)
				encoding = Encoding.UTF8;

			var bytes = encoding.GetBytes(str);
			return bytes.Zip();
		}

		/// <summary>Unzips the spcified bytes into a string.</summary>
		/// <param name="bytes">The bytes to unzip.</param>
		/// <param name="encoding">The encoding - by default UTF8 will be used.</param>
		/// <returns>unzipped string</returns>
		public static string Unzip(this byte[] bytes, Encoding encoding = null)
		{
			if (encoding == null)
				encoding = Encoding.UTF8;

			using (var inputStream = new MemoryStream(bytes))
			using (var unzippedStram = new MemoryStream())
			using (var zippedStream = new GZipStream(inputStream, CompressionMode.Decompress))
			{
				// Input that is not gzip data throws while decompressing.
				zippedStream.CopyTo(unzippedStram);
				return encoding.GetString(unzippedStram.ToArray());
			}
		}

		/// <summary>Replaces each character that a file name may not hold with an underscore.</summary>
		/// <param name="fileName">File name without directory.</param>
		/// <returns>file name safe to save under</returns>
		public static string SanitizeFileName(this string fileName)
		{
			return String.Join("_", fileName.Split(Path.GetInvalidFileNameChars()));
		}

		#endregion

		#endregion

	}
}
