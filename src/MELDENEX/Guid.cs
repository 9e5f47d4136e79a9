/*
 * A serializable identifier held as a string in the public m_id field and compared by ordinal
 * string equality, either with another Guid or with a plain string. The parameterless constructor
 * fills in a fresh System.Guid string, while Empty builds a new instance holding the text of
 * System.Guid.Empty on each call.
 */
using System;

namespace MELDENEX
{
	[Serializable]
	public class Guid : IEquatable<Guid>
	{
        public static readonly string EmptyGuid = System.Guid.Empty.ToString();

		public string m_id;

		public Guid (string id)
		{
			m_id = id;
		}
		
		public Guid()
		{
			m_id = NewGuidString();
		}

        public static Guid Empty
        {
            get
            {
                return new Guid(EmptyGuid);
            }
        }

        public static string NewGuidString()
        {
            return System.Guid.NewGuid().ToString();
        }

        public static Guid NewGuid()
        {
            return new Guid(NewGuidString());
        }

		public override bool Equals(object other)
		{
			return other is Guid && m_id == ((Guid)other).m_id;
		}

		public bool Equals(Guid other)
		{
			return m_id == other.m_id;
		}

		public static bool operator ==(Guid a, Guid b)
		{
			return a.m_id == b.m_id;
		}

		public static bool operator ==(Guid a, string b)
		{
			return a.m_id == b;
		}

		public static bool operator ==(string a, Guid b)
		{
			return a == b.m_id;
		}

		public static bool operator !=(Guid a, Guid b)
		{
			return !(a == b);
		}

		public static bool operator !=(Guid a, string b)
		{
			return !(a == b);
		}

		public static bool operator !=(string a, Guid b)
		{
			return !(a == b);
		}

		/// <summary>
		/// A null or empty m_id prints as the EmptyGuid text. Equality still compares the raw
		/// field, though, so such an id is not equal to Empty.
		/// </summary>
		public override string ToString()
		{
            return string.IsNullOrEmpty(m_id) ? EmptyGuid : m_id;
		}

		public override int GetHashCode()
		{
			return m_id.GetHashCode();
		}
    }
}
