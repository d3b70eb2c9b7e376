/*
 * Filters are compared by value. Two filters match when their definition ids match and their
 * parameter dictionaries hold the same key/value pairs, whatever the insertion order.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace MISATIX.VELTADOR.ReplicationFramework.Entities
{
	public class FilterData : IEquatable<FilterData>
	{
		public int FilterDefinitionId;
		public FilterParameters Parameters;

		public bool Equals(FilterData other)
		{
			if (other == null)
				return false;
			if (FilterDefinitionId != other.FilterDefinitionId)
				return false;
			// Both null counts as equal; only one null does not.
			return Parameters == null ? other.Parameters == null : Parameters.Equals(other.Parameters);
		}
	}
	public class FilterParameters : Dictionary<string, string>, IEquatable<FilterParameters>
	{
		public FilterParameters() { }
		public FilterParameters(IDictionary<string, string> dictionary) : base(dictionary) { }
		public bool Equals(FilterParameters other)
		{
			if (other == null)
				return false;
			// Sorting both sides by key makes order irrelevant, so {b:2,a:1} equals {a:1,b:2}. Any
			// differing value or extra key fails.
			return this.OrderBy(l => l.Key).SequenceEqual(other.OrderBy(l => l.Key));
		}
	}
}
