/*
 * Formats any object graph as indented text by reflection. ObjectVisitor sorts each value into
 * null, simple, enumerable or complex and calls a virtual hook for it. For complex values it
 * recurses into members chosen by an IMemberFilter, within depth and item limits taken from
 * ObjectVisitorSettings. ObjectFormatter overrides those hooks to write names, values and braces
 * into an IndentingTextWriter, which adds indentation after each completed newline, while
 * FriendlyTypeNameFormatter writes the type headers. ToObjectFormatterString wires all of this
 * over a StringWriter, and the JetBrains.Annotations attributes below are markers for code
 * analysis with no runtime logic of their own.
 */
namespace SYMERIO.VELTADOR.ApplicationBlocks.Formatting {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text;

    /// <summary>
    /// Admits non-static properties with a public getter whose declared type lies outside the
    /// excluded namespaces; fields pass only when IncludeFields is set, and every other member kind
    /// is rejected.
    /// </summary>
    public class DefaultObjectVisitorMemberFilter : IMemberFilter {
        /// <summary>
        /// By default properties are on and fields are off, and members declared with a type in
        /// System.Reflection, or in any namespace whose name starts with that text, are skipped, so
        /// values typed as MethodInfo or Assembly are not expanded.
        /// </summary>
        public DefaultObjectVisitorMemberFilter() {
            IncludeProperties = true;
            IncludeFields = false;
            // The list itself is mutable although the property setter is private, so callers add
            // prefixes with ExcludedNamespaces.Add rather than replacing the list.
            ExcludedNamespaces = new List<string>();
            ExcludedNamespaces.Add("System.Reflection");
        }

        public bool IncludeProperties { get; set; }

        public bool IncludeFields { get; set; }

        public IList<string> ExcludedNamespaces { get; private set; }

        /// <summary>
        /// Methods, events, constructors and nested types returned by GetMembers reach this point
        /// and are all rejected by the final return.
        /// </summary>
        public bool DoesPassFilter(MemberInfo member) {
            if (member is FieldInfo) {
                return ShouldIncludeField((FieldInfo) member);
            }
            if (member is PropertyInfo) {
                return ShouldIncludeProperty((PropertyInfo) member);
            }
            return false;
        }

        private bool ShouldIncludeField(FieldInfo field) {
            // Fields are shown only when IncludeFields is set and the field is an instance field.
            return IncludeFields && !field.IsStatic && !IsFromExcludedNamespace(field.FieldType);
        }

        private bool ShouldIncludeProperty(PropertyInfo property) {
            // A property needs all three: properties enabled, a public instance getter, and a
            // declared type outside the excluded namespaces.
            return IncludeProperties && HasValidGetter(property) && !IsFromExcludedNamespace(property.PropertyType);
        }

        /// <summary>
        /// Matching is a plain string prefix on the declared member type, not on the runtime value,
        /// so a property typed object that holds an Assembly still passes. Types in the global
        /// namespace have a null Namespace and never match.
        /// </summary>
        private bool IsFromExcludedNamespace(Type type) {
            return type.Namespace != null && ExcludedNamespaces.Any(x => type.Namespace.StartsWith(x));
        }

        private static bool HasValidGetter(PropertyInfo property) {
            // GetGetMethod(false) returns only a public getter, so properties with private or
            // internal getters fail here even though the visitor requests non-public members.
            var getMethod = property.GetGetMethod(false);
            return getMethod != null && !getMethod.IsStatic;
        }
    }

    /// <summary>
    /// Walks a value and reports each node to a virtual hook, leaving output to subclasses. The
    /// remaining-depth budget is per-instance state that is changed and restored around every
    /// Visit, so one instance walks one graph at a time.
    /// </summary>
    public abstract class ObjectVisitor {
        /// <summary>
        /// Empty index array passed to PropertyInfo.GetValue for non-indexed properties, shared so
        /// that no array is allocated per read.
        /// </summary>
        private static readonly object[] mNoObjects = new object[0];
        /// <summary>
        /// One shared settings instance serves every visitor built with the parameterless
        /// constructor.
        /// </summary>
        private static readonly ObjectVisitorSettings mDefaultSettings = new ObjectVisitorSettings();

        /// <summary>
        /// Counts down on each nested Visit and is restored when that Visit returns; a negative
        /// value means the depth limit has been passed.
        /// </summary>
        private int mRemainingDepth;
        private readonly IMemberFilter mMemberFilter;
        private readonly int mMaximumEnumerableItems;

        protected ObjectVisitor() : this(mDefaultSettings) {}

        /// <summary>
        /// Settings are read once here; later changes to the settings object do not reach this
        /// visitor, except through the shared filter instance, whose state can still change.
        /// </summary>
        protected ObjectVisitor(ObjectVisitorSettings settings) {
            mMemberFilter = settings.MemberFilter;
            mRemainingDepth = settings.MaximumDepth;
            mMaximumEnumerableItems = settings.MaximumEnumerableItems;
        }

        protected virtual void Visit(object obj) {
            // With MaximumDepth 10, the root runs with 10 left and level 10 runs with 0; a value
            // at level 11 sees -1 and gets the depth-reached hook instead. With MaximumDepth 0 the
            // root is still shown, but every member value becomes the marker.
            if (mRemainingDepth < 0) {
                VisitMaximumDepthReached();
            } else {
                // The budget is taken before dispatch and given back in the finally block, so
                // siblings share the same budget and a throwing getter or hook does not leave the
                // counter shrunk.
                mRemainingDepth--;

                try {
                    if (obj == null) {
                        VisitNull();
                    } else {
                        var type = obj.GetType();
                        // Order matters: string implements IEnumerable, so testing it as a simple
                        // type first keeps it from being walked character by character.
                        if (IsSimpleType(type)) {
                            VisitSimpleObject(obj);
                        } else if (IsEnumerable(type)) {
                            VisitEnumerable((IEnumerable) obj);
                        } else {
                            // Everything else is expanded member by member, including structs
                            // missing from IsSimpleType such as char or DateTimeOffset.
                            VisitComplexObject(obj);
                        }
                    }
                } finally {
                    mRemainingDepth++;
                }
            }
        }

        /// <summary>
        /// The base hooks write nothing; ObjectFormatter overrides them to produce text.
        /// </summary>
        protected virtual void VisitMaximumDepthReached() {}

        protected virtual void VisitMaximumEnumerableItemsReached() {}

        protected virtual void VisitNull() {}

        protected virtual void VisitSimpleObject(object obj) {}

        protected virtual void VisitComplexObject(object obj) {
            // Requests public and non-public instance members of every kind. IsValidDataMember
            // narrows these to fields and parameterless properties and then defers to the filter,
            // so with the default filter only properties with public getters remain.
            var members = obj.GetType().GetMembers(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var validMembers = members
                .Where(IsValidDataMember)
                .OrderBy(x => x.Name);

            foreach (var validMember in validMembers) {
                VisitDataMember(validMember, obj);
            }
        }

        /// <summary>
        /// Indexers fail HasParameterlessGetter because their getter takes arguments, so a
        /// List&lt;T&gt; item indexer is never read with the empty argument array.
        /// </summary>
        private bool IsValidDataMember(MemberInfo member) {
            return (
                member is FieldInfo ||
                member is PropertyInfo && HasParameterlessGetter((PropertyInfo) member)
                )
                && mMemberFilter.DoesPassFilter(member);
        }

        /// <summary>
        /// Only fields and properties get through IsValidDataMember, so other member kinds never
        /// reach this point.
        /// </summary>
        protected virtual void VisitDataMember(MemberInfo member, object obj) {
            if (member is FieldInfo) {
                VisitField((FieldInfo) member, obj);
            } else if (member is PropertyInfo) {
                VisitProperty((PropertyInfo) member, obj);
            }
        }

        /// <summary>
        /// The base path passes the value straight to Visit with no filtering of null or empty
        /// values; ObjectFormatter replaces this path.
        /// </summary>
        protected virtual void VisitField(FieldInfo field, object obj) {
            var fieldValue = GetFieldValue(field, obj);
            Visit(fieldValue);
        }

        protected virtual void VisitProperty(PropertyInfo property, object obj) {
            var propertyValue = GetPropertyValue(property, obj);
            Visit(propertyValue);
        }

        /// <summary>
        /// The item budget is counted per enumerable. With a limit of 10 and 12 items, items 1 to
        /// 10 are visited, then the extra MoveNext finds item 11 and fires the reached hook. With
        /// exactly 10 items that MoveNext returns false and no marker appears. A limit of 0 visits
        /// nothing and gives the marker if there is at least one item.
        /// </summary>
        protected virtual void VisitEnumerable(IEnumerable obj) {
            var remainingItems = mMaximumEnumerableItems;

            var enumerator = obj.GetEnumerator();
            try {
                while (remainingItems > 0 && enumerator.MoveNext()) {
                    remainingItems--;
                    Visit(enumerator.Current);
                }

                if (remainingItems == 0 && enumerator.MoveNext()) {
                    VisitMaximumEnumerableItemsReached();
                }
            } finally {
                var disposable = enumerator as IDisposable;
                if (disposable != null) {
                    disposable.Dispose();
                }
            }
        }

        /// <summary>
        /// Runtime types are compared exactly. A boxed int? arrives as int and passes, while char,
        /// DateTimeOffset and IntPtr fall through to complex handling. Any enum counts as simple.
        /// </summary>
        protected static bool IsSimpleType(Type type) {
            return type == typeof(bool) ||
                   type == typeof(sbyte) ||
                   type == typeof(byte) ||
                   type == typeof(short) ||
                   type == typeof(ushort) ||
                   type == typeof(int) ||
                   type == typeof(uint) ||
                   type == typeof(long) ||
                   type == typeof(ulong) ||
                   type == typeof(string) ||
                   type == typeof(float) ||
                   type == typeof(double) ||
                   type == typeof(decimal) ||
                   type == typeof(DateTime) ||
                   type == typeof(TimeSpan) ||
                   type == typeof(Guid) ||
                   type.IsEnum;
        }

        protected static bool IsEnumerable(Type type) {
            // Covers anything that implements the non-generic IEnumerable, including arrays,
            // strings and dictionaries. A Dictionary's items are KeyValuePair structs, so each one
            // is expanded as a complex object with Key and Value.
            return typeof(IEnumerable).IsAssignableFrom(type);
        }

        /// <summary>
        /// Mirrors the final branch of Visit: a type that is neither simple nor enumerable.
        /// </summary>
        protected static bool IsComplexType(Type type) {
            return !IsSimpleType(type) && !IsEnumerable(type);
        }

        /// <summary>
        /// Any exception thrown while reading becomes the value itself, so the failure is formatted
        /// in place of the field and the walk goes on.
        /// </summary>
        protected static object GetFieldValue(FieldInfo field, object obj) {
            object fieldValue;
            try {
                fieldValue = field.GetValue(obj);
            } catch (Exception x) {
                fieldValue = x;
            }
            return fieldValue;
        }

        /// <summary>
        /// Only TargetInvocationException is caught, so when a getter throws, its inner exception
        /// is formatted as the property value. Other exceptions raised by reflection itself still
        /// reach the caller.
        /// </summary>
        protected static object GetPropertyValue(PropertyInfo property, object obj) {
            object propertyValue;
            try {
                propertyValue = property.GetValue(obj, mNoObjects);
            } catch (TargetInvocationException x) {
                propertyValue = x.InnerException;
            }
            return propertyValue;
        }

        private static bool HasParameterlessGetter(PropertyInfo property) {
            // GetGetMethod(true) also finds non-public getters; write-only properties have none
            // and are dropped.
            var getMethod = property.GetGetMethod(true);
            return getMethod != null && getMethod.GetParameters().Length == 0;
        }
    }
    /// <summary>
    /// Defaults to the standard filter and to limits of 10 for both depth and items. Setters reject
    /// null and negative values, but zero is allowed for either limit.
    /// </summary>
    public class ObjectVisitorSettings {
        private IMemberFilter mMemberFilter;
        private int mMaximumDepth;
        private int mMaximumEnumerableItems;

        public ObjectVisitorSettings() {
            mMemberFilter = new DefaultObjectVisitorMemberFilter();
            mMaximumDepth = 10;
            mMaximumEnumerableItems = 10;
        }

        /// <summary>
        /// A filter is always required; ObjectVisitor calls it for every candidate member without a
        /// null check.
        /// </summary>
        public IMemberFilter MemberFilter {
            get {
                return mMemberFilter;
            }
            set {
                if (value == null) {
                    throw new ArgumentNullException(nameof(value));
                }
                mMemberFilter = value;
            }
        }

        /// <summary>
        /// See the trace in ObjectVisitor.Visit for what a given depth admits; 0 still formats the
        /// root value.
        /// </summary>
        public int MaximumDepth {
            get {
                return mMaximumDepth;
            }
            set {
                if (value < 0) {
                    throw new ArgumentOutOfRangeException(nameof(value));
                }
                mMaximumDepth = value;
            }
        }

        /// <summary>
        /// Applies separately to each enumerable visited, not to the whole graph.
        /// </summary>
        public int MaximumEnumerableItems {
            get {
                return mMaximumEnumerableItems;
            }
            set {
                if (value < 0) {
                    throw new ArgumentOutOfRangeException(nameof(value));
                }
                mMaximumEnumerableItems = value;
            }
        }
    }
    /// <summary>
    /// Writes values as text. An object with Name "Ann" and Tags ["a","b"] becomes: [its type] / {
    /// / Name = Ann / Tags = [] / { / a / b / } / }, each slash a line break, each nesting level
    /// indented two spaces, and the final brace written with no line end.
    /// </summary>
    public class ObjectFormatter : ObjectVisitor {
        /// <summary>
        /// Wraps the caller's writer. The formatter never disposes this wrapper, so the caller's
        /// writer stays open after formatting.
        /// </summary>
        private readonly IndentingTextWriter mWriter;
        private readonly FriendlyTypeNameFormatter mFriendlyTypeNameFormatter;
        private readonly bool mSkipOuterComplexObjectInformation;

        /// <summary>
        /// True while writing the items of an enumerable, where each item must end its own line.
        /// False inside complex objects, where VisitMemberShared adds the line end after each
        /// member.
        /// </summary>
        private bool mShouldAddEndLineAfterValue;
        /// <summary>
        /// Starts at -1 so the root Visit runs at 0, which is how VisitComplexObject recognises the
        /// outermost object.
        /// </summary>
        private int mDepth = -1;

        /// <summary>
        /// The type-name formatter writes through the same indenting wrapper, so [Type] headers are
        /// indented like all other output.
        /// </summary>
        public ObjectFormatter(ObjectFormatterSettings settings) : base(settings) {
            if (settings == null) {
                throw new ArgumentNullException(nameof(settings));
            }

            mWriter = new IndentingTextWriter(settings.Writer);
            mFriendlyTypeNameFormatter = new FriendlyTypeNameFormatter(mWriter);
            mSkipOuterComplexObjectInformation = settings.SkipOuterComplexObjectInformation;
        }

        /// <summary>
        /// Can be called again on the same instance: both depth counters return to their starting
        /// values, and new output is appended to the same writer.
        /// </summary>
        public void Format(object @object) {
            Visit(@object);
        }

        protected override void Visit(object obj) {
            // Counts up separately from the base class's remaining-depth budget; both are restored
            // in finally blocks, so an exception leaves them balanced.
            mDepth++;

            try {
                base.Visit(obj);
            } finally {
                mDepth--;
            }
        }

        protected override void VisitMaximumDepthReached() {
            // The marker takes the place of the value; inside a list it still ends its line.
            mWriter.Write("...");
            AddPostValueFormatting();
        }

        protected override void VisitMaximumEnumerableItemsReached() {
            mWriter.Write("...");
            AddPostValueFormatting();
        }

        protected override void VisitNull() {
            // Reached for a null root or a null list item; null members never get here because
            // VisitMemberShared drops them.
            mWriter.Write("<null>");
            AddPostValueFormatting();
        }

        protected override void VisitSimpleObject(object obj) {
            // Goes through TextWriter.Write(object), which formats the value using the inner
            // writer's FormatProvider handed to the wrapper, so numbers and dates follow that
            // writer's culture.
            mWriter.Write(obj);
            AddPostValueFormatting();
        }

        protected override void VisitComplexObject(object obj) {
            // With SkipOuterComplexObjectInformation set, only the root (mDepth 0) loses its
            // [Type] header and braces, so its members print flush left; nested objects keep
            // theirs.
            if (!mSkipOuterComplexObjectInformation || mDepth > 0) {
                mWriter.Write("[");
                WriteFriendlyTypeName(obj.GetType());
                mWriter.WriteLine("]");
                mWriter.WriteLine("{");
                mWriter.IncreaseDepth();
            }

            // Members print their own line ends, so item line ends are switched off while members
            // are written. The flag is then restored so that a complex object which is itself a
            // list item still ends its line through AddPostValueFormatting below.
            var previousShouldAddEndLineAfterValue = mShouldAddEndLineAfterValue;
            mShouldAddEndLineAfterValue = false;

            base.VisitComplexObject(obj);

            mShouldAddEndLineAfterValue = previousShouldAddEndLineAfterValue;

            if (!mSkipOuterComplexObjectInformation || mDepth > 0) {
                // The depth is lowered before the brace is written so that the indent chosen at
                // its first character lines it up with the opening brace.
                mWriter.DecreaseDepth();
                mWriter.Write("}");
            }
            AddPostValueFormatting();
        }

        protected override void VisitField(FieldInfo field, object obj) {
            var fieldValue = GetFieldValue(field, obj);
            // Uses the shared member path instead of base.VisitField, so null and empty values are
            // left out of the output.
            VisitMemberShared(field.Name, fieldValue);
        }

        protected override void VisitProperty(PropertyInfo property, object obj) {
            var propertyValue = GetPropertyValue(property, obj);
            VisitMemberShared(property.Name, propertyValue);
        }

        /// <summary>
        /// Null members and empty non-string enumerables are left out entirely, so only members
        /// with content are printed. Root values and list items never pass through here, so nulls
        /// there still print &lt;null&gt;.
        /// </summary>
        private void VisitMemberShared(string name, object value) {
            if (value == null) {
                // Skip.
                return;
            } else if (!(value is string) && value is IEnumerable) {
                // ToList reads the sequence once, and the later item walk runs over this list, so
                // a one-pass sequence is enumerated only once.
                var castedValue = ((IEnumerable) value).Cast<object>().ToList();
                if (castedValue.Count == 0) {
                    // Skip.
                    return;
                }
                value = castedValue;
            }

            // The name and " = " are written first, so a nested object's [Type] header and a
            // list's [] sit on the same line as the member name.
            mWriter.Write(name);
            mWriter.Write(" = ");
            Visit(value);
            // Every member ends its line here whatever the flag says, including one whose value
            // ended in a closing brace.
            mWriter.WriteLine();
        }

        protected override void VisitEnumerable(IEnumerable obj) {
            // Collections print [] with no type name, then their items between braces, one level
            // deeper.
            mWriter.WriteLine("[]");
            mWriter.WriteLine("{");
            mWriter.IncreaseDepth();

            var previousShouldAddEndLineAfterValue = mShouldAddEndLineAfterValue;
            // Each item, whether simple, null or the overflow marker, must end its own line inside
            // the braces.
            mShouldAddEndLineAfterValue = true;
            base.VisitEnumerable(obj);
            mShouldAddEndLineAfterValue = previousShouldAddEndLineAfterValue;

            mWriter.DecreaseDepth();
            // The closing brace gets no line end here; for a member, VisitMemberShared supplies
            // it.
            mWriter.Write("}");
        }

        private void AddPostValueFormatting() {
            if (mShouldAddEndLineAfterValue) {
                mWriter.WriteLine();
            }
        }

        private void WriteFriendlyTypeName(Type type) {
            mFriendlyTypeNameFormatter.Format(type);
        }
    }
    /// <summary>
    /// Only Write(char) is overridden, and the base TextWriter overloads for strings, char arrays
    /// and objects funnel down to it, so every character passes through the newline tracking.
    /// </summary>
    public class IndentingTextWriter : TextWriter {
        /// <summary>
        /// Shared default settings with a two-space indent.
        /// </summary>
        private static readonly IndentingTextWriterSettings mDefaultSettings = new IndentingTextWriterSettings();

        private readonly TextWriter mInner;
        private readonly string mIndent;
        private int mDepth;
        /// <summary>
        /// Number of leading CoreNewLine characters matched so far, for newlines longer than one
        /// character.
        /// </summary>
        private int mExpectedNewLineIndex;
        /// <summary>
        /// Starts true so the very first character of output is indented at the current depth.
        /// </summary>
        private bool mWriteIndentOnNextChar;

        public IndentingTextWriter(TextWriter inner) : this(inner, mDefaultSettings) {}

        public IndentingTextWriter(TextWriter inner, IndentingTextWriterSettings settings) :
            base(GetFormatProvider(inner)) {
            if (inner == null) {
                throw new ArgumentNullException(nameof(inner));
            }

            if (settings == null) {
                throw new ArgumentNullException(nameof(settings));
            }

            mInner = inner;
            mIndent = settings.Indent;

            mDepth = 0;
            mExpectedNewLineIndex = 0;
            mWriteIndentOnNextChar = true;
        }

        /// <summary>
        /// The setter rejects negative depths, so an unpaired DecreaseDepth throws instead of going
        /// below zero.
        /// </summary>
        public int Depth {
            get {
                return mDepth;
            }
            set {
                if (value < 0) {
                    throw new ArgumentOutOfRangeException(nameof(value), "Cannot set a negative depth.");
                }
                mDepth = value;
            }
        }

        public void IncreaseDepth() {
            IncreaseDepth(1);
        }

        public void IncreaseDepth(int value) {
            Depth += value;
        }

        public void DecreaseDepth() {
            DecreaseDepth(1);
        }

        public void DecreaseDepth(int value) {
            // Goes through the Depth setter, so decreasing below zero throws
            // ArgumentOutOfRangeException and leaves the depth unchanged.
            Depth -= value;
        }

        /// <summary>
        /// Flushes straight to the inner writer; the wrapper holds no buffered characters apart
        /// from a partly matched newline.
        /// </summary>
        public override void Flush() {
            mInner.Flush();
        }

        public override Encoding Encoding {
            get {
                return mInner.Encoding;
            }
        }

        public override void Write(char value) {
            if (value == CoreNewLine[mExpectedNewLineIndex]) {
                // Received the expected new line character. Check to see if it's time to write the whole new line
                // (based on the new line characters defined for this TextWriter) and to indent on the next non-newline
                // character. For example, on Windows the environment's new line is composed of 2 characters. If one of
                // those characters is written, don't write indentation until the other new line character is written.
                mExpectedNewLineIndex++;

                if (mExpectedNewLineIndex == CoreNewLine.Length) {
                    mExpectedNewLineIndex = 0;
                    mWriteIndentOnNextChar = true;

                    // Need to write out the full new line as defined for the TextWriter.
                    foreach (var c in CoreNewLine) {
                        mInner.Write(c);
                    }
                }
            } else {
                // Indentation is decided lazily at the first ordinary character after a newline,
                // so blank lines get no indent. A depth change made between the newline and that
                // character, as before a closing brace, already applies.
                if (mWriteIndentOnNextChar) {
                    mWriteIndentOnNextChar = false;

                    // Repeats the indent string once per level, so depth 3 with the default two
                    // spaces gives six spaces.
                    for (var i = 0; i < mDepth; i++) {
                        mInner.Write(mIndent);
                    }
                }
                // Any ordinary character breaks a partial newline match, so counting starts again.
                for (var i = 0; i < mExpectedNewLineIndex; i++) {
                    mInner.Write(CoreNewLine[i]);
                }
                mExpectedNewLineIndex = 0;
                mInner.Write(value);
            }
        }

        protected override void Dispose(bool disposing) {
            // Disposing the wrapper also disposes the inner writer.
            if (disposing) {
                mInner.Dispose();
            }
        }

        private static IFormatProvider GetFormatProvider(TextWriter inner) {
            return inner == null ? null : inner.FormatProvider;
        }
    }
    /// <summary>
    /// Writes C#-style type names, such as System.Collections.Generic.List&lt;System.String&gt;, in
    /// place of reflection's backtick form.
    /// </summary>
    public class FriendlyTypeNameFormatter {
        private readonly TextWriter mWriter;

        public FriendlyTypeNameFormatter(TextWriter writer) {
            mWriter = writer;
        }

        /// <summary>
        /// Nested element and argument types re-enter through this method, so every level passes
        /// the null check.
        /// </summary>
        public void Format(Type type) {
            if (type == null) {
                throw new ArgumentNullException(nameof(type));
            }
            DoFormat(type);
        }

        private void DoFormat(Type type) {
            // A generic parameter such as T prints by its bare name; the other branches print full
            // names.
            if (type.IsGenericParameter) {
                FormatGenericParameter(type);
            } else if (type.IsArray) {
                FormatArray(type);
            } else if (type.IsGenericType) {
                FormatGenericType(type);
            } else {
                FormatNormalType(type);
            }
        }

        private void FormatGenericParameter(Type type) {
            mWriter.Write(type.Name);
        }

        /// <summary>
        /// int[,] prints as System.Int32[,], and a jagged int[][] recurses on its element int[] to
        /// give System.Int32[][].
        /// </summary>
        private void FormatArray(Type type) {
            Format(type.GetElementType());
            mWriter.Write('[');
            var rank = type.GetArrayRank();

            // Adds one comma per dimension beyond the first: rank 1 gives [], rank 3 gives [,,].
            for (var i = 1; i < rank; i++) {
                mWriter.Write(',');
            }
            mWriter.Write(']');
        }

        private void FormatGenericType(Type type) {
            // For Dictionary<string,int> the FullName starts with
            // System.Collections.Generic.Dictionary`2 followed by qualified argument names.
            // Cutting at the backtick keeps the base name, and the arguments are then formatted
            // recursively as System.String and System.Int32.
            var name = type.FullName;
            var index = name.IndexOf("`", StringComparison.InvariantCulture);
            mWriter.Write(name.Substring(0, index));

            mWriter.Write('<');
            var first = true;

            // An open generic definition yields its parameters, so List<> prints as
            // System.Collections.Generic.List<T>.
            foreach (var g in type.GetGenericArguments()) {
                if (!first) {
                    mWriter.Write(", ");
                }
                Format(g);
                first = false;
            }
            mWriter.Write('>');
        }

        private void FormatNormalType(Type type) {
            // FullName includes the namespace and uses + between an outer and a nested type name,
            // as in Outer+Inner.
            mWriter.Write(type.FullName);
        }
    }
    /// <summary>
    /// The indent defaults to two spaces. Any non-null string is accepted, and an empty one turns
    /// indentation off.
    /// </summary>
    public class IndentingTextWriterSettings {
        private string mIndent;

        public IndentingTextWriterSettings() {
            mIndent = "  ";
        }

        public string Indent {
            get {
                return mIndent;
            }
            set {
                if (value == null) {
                    throw new ArgumentNullException(nameof(value));
                }
                mIndent = value;
            }
        }
    }
    /// <summary>
    /// Adds the output writer and the option to drop the root object's header and braces; the depth
    /// and item limits come from the base defaults. A null writer is rejected later by the
    /// IndentingTextWriter constructor.
    /// </summary>
    public class ObjectFormatterSettings : ObjectVisitorSettings {
        public ObjectFormatterSettings(TextWriter writer) {
            Writer = writer;
        }

        public TextWriter Writer { get; private set; }

        public bool SkipOuterComplexObjectInformation { get; set; }
    }
    public static class ObjectFormatterExtensions {
        /// <summary>
        /// Uses default limits (depth 10, 10 items) and returns everything written; a null obj
        /// gives &lt;null&gt;. The StringWriter's parameterless constructor uses the current
        /// culture, so numbers and dates are formatted in it.
        /// </summary>
        public static string ToObjectFormatterString(this object obj) {
            var textWriter = new StringWriter();
            var settings = new ObjectFormatterSettings(textWriter);

            var formatter = new ObjectFormatter(settings);
            formatter.Format(obj);

            var formattedString = textWriter.ToString();
            return formattedString;
        }
    }
}

namespace JetBrains.Annotations
{
    using System;

    // ReSharper disable UnusedPropertyAutoPropertyAccessor

    /// <summary>
    /// Indicates that marked element should be localized or not.
    /// </summary>
    /// <example>
    /// <code>
    /// [LocalizationRequiredAttribute(true)]
    /// public class Foo {
    ///   private string str = "my string"; // Warning: Localizable string
    /// }
    /// </code>
    /// </example>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class LocalizationRequiredAttribute : Attribute
    {
        /// <summary>
        /// Without an argument the attribute marks its target as requiring localization.
        /// </summary>
        public LocalizationRequiredAttribute() : this(true)
        {
        }

        public LocalizationRequiredAttribute(bool required)
        {
            Required = required;
        }

        [UsedImplicitly]
        public bool Required { get; private set; }

        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <returns>
        /// true if the specified object  is equal to the current object; otherwise, false.
        /// </returns>
        /// <param name="obj">The object to compare with the current object. </param>
        public override bool Equals(object obj)
        {
            // Two instances are equal exactly when their Required values match.
            LocalizationRequiredAttribute attribute = obj as LocalizationRequiredAttribute;
            return attribute != null && attribute.Required == Required;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    /// <summary>
    /// Indicates that the marked method builds string by format pattern and (optional) arguments.
    /// The parameter, which contains format string, should be given in constructor. The format string
    /// should be in <see cref="string.Format(IFormatProvider,string,object[])"/>-like form.
    /// </summary>
    /// <example>
    /// <code>
    /// [StringFormatMethodAttribute("message")]
    /// public void ShowError(string message, params object[] args) { /* do something */ }
    /// public void Foo() {
    ///   ShowError("Failed: {0}"); // Warning: Non-existing argument in format string
    /// }
    /// </code>
    /// </example>
    [AttributeUsage(
        AttributeTargets.Constructor | AttributeTargets.Method,
        AllowMultiple = false, Inherited = true)]
    public sealed class StringFormatMethodAttribute : Attribute
    {
        /// <summary>
        /// Specifies which parameter of an annotated method should be treated as format-string
        /// </summary>
        public StringFormatMethodAttribute(string formatParameterName)
        {
            // Stores the name as given, with no check that a parameter by that name exists.
            FormatParameterName = formatParameterName;
        }

        [UsedImplicitly]
        public string FormatParameterName { get; private set; }
    }

    /// <summary>
    /// Indicates that method is pure LINQ method, with postponed enumeration (like Enumerable.Select,
    /// .Where). This annotation allows inference of [InstantHandle] annotation for parameters
    /// of delegate type by analyzing LINQ method chains.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public sealed class LinqTunnelAttribute : Attribute
    {
    }

    /// <summary>
    /// Indicates that IEnumerable, passed as parameter, is not enumerated.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class NoEnumerationAttribute : Attribute
    {
    }

    /// <summary>
    /// Indicates that the marked parameter should be executed instantly and only once. It means that
    /// any parameter analysis should be done on spot — without intermediate enumerations.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter, Inherited = true)]
    public sealed class InstantHandleAttribute : Attribute
    {
    }

    /// <summary>
    /// Indicates that the method does not contain externally visible code. Annotated code is not counted
    /// when calculating dead code.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = true)]
    public sealed class PureAttribute : Attribute
    {
    }

    /// <summary>
    /// Specifies that method is <see cref="M:System.Diagnostics.Debug.Assert(bool, string)"/> like.
    /// </summary>
    /// <example>
    /// <code>
    /// [AssertionMethodAttribute]
    /// public void AssertHeading(string str) {
    ///   System.Diagnostics.Debug.Assert(str.StartsWith("#"));
    /// }
    /// public void Foo(string header) {
    ///   AssertHeading(header); // A warning is shown here if the header argument is not a heading
    /// }
    /// </code>
    /// </example>
    [AttributeUsage(
        AttributeTargets.Method,
        AllowMultiple = false, Inherited = true)]
    public sealed class AssertionMethodAttribute : Attribute
    {
    }

    /// <summary>
    /// Specifies which conditions lead to a method does not return.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter, Inherited = true)]
    [Obsolete("Use ContractAnnotationAttribute instead")]
    public sealed class AssertionConditionAttribute : Attribute
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public AssertionConditionAttribute(AssertionConditionType conditionType)
        {
            // Stores the condition as given; the attribute has no other state.
            ConditionType = conditionType;
        }

        /// <summary>
        /// Condition type.
        /// </summary>
        public AssertionConditionType ConditionType { get; private set; }
    }

    /// <summary>
    /// Indicates that the marked method terminates program.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    [Obsolete("Use ContractAnnotationAttribute instead")]
    public sealed class TerminatesProgramAttribute : Attribute
    {
    }

    // ASP.NET MVC attributes

    /// <summary>
    /// ASP.NET MVC attribute. Indicates that a parameter is an MVC Master. Use this attribute
    /// for custom wrappers similar to <c>System.Web.Mvc.Controller.View(String, String)</c>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcMasterAttribute : Attribute
    {
    }

    /// <summary>
    /// ASP.NET MVC attribute. Indicates that a parameter is an MVC model type. Use this attribute
    /// for custom wrappers similar to <c>System.Web.Mvc.Controller.View(String, Object)</c>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcModelTypeAttribute : Attribute
    {
    }

    /// <summary>
    /// ASP.NET MVC attribute. If applied to a parameter, indicates that the parameter is an MVC
    /// partial view. If applied to a method, the MVC partial view name is calculated implicitly
    /// from the context. Use this attribute for custom wrappers similar to
    /// <c>System.Web.Mvc.Html.RenderPartialExtensions.RenderPartial(HtmlHelper, String)</c>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
    public sealed class AspMvcPartialViewAttribute : PathReferenceAttribute
    {
    }

    /// <summary>
    /// ASP.NET MVC attribute. Allows disabling all inspections
    /// for MVC views within a class or a method.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public sealed class AspMvcSupressViewErrorAttribute : Attribute
    {
    }

    /// <summary>
    /// ASP.NET MVC attribute. Indicates that a parameter is an MVC display template.
    /// Use this attribute for custom wrappers similar to
    /// <c>System.Web.Mvc.Html.DisplayExtensions.DisplayForModel(HtmlHelper, String)</c>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcDisplayTemplateAttribute : Attribute
    {
    }

    /// <summary>
    /// ASP.NET MVC attribute. Indicates that a parameter is an MVC editor template.
    /// Use this attribute for custom wrappers similar to
    /// <c>System.Web.Mvc.Html.EditorExtensions.EditorForModel(HtmlHelper, String)</c>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcEditorTemplateAttribute : Attribute
    {
    }

    /// <summary>
    /// ASP.NET MVC attribute. If applied to a parameter, indicates that the parameter
    /// is an MVC view. If applied to a method, the MVC view name is calculated implicitly
    /// from the context. Use this attribute for custom wrappers similar to
    /// <c>System.Web.Mvc.Controller.View(Object)</c>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
    public sealed class AspMvcViewAttribute : PathReferenceAttribute
    {
    }

    /// <summary>
    /// ASP.NET MVC attribute. When applied to a parameter of an attribute,
    /// indicates that this parameter is an MVC action name.
    /// </summary>
    /// <example><code>
    /// [ActionName("Foo")]
    /// public ActionResult Login(string returnUrl) {
    ///   ViewBag.ReturnUrl = Url.Action("Foo"); // OK
    ///   return RedirectToAction("Bar"); // Error: Cannot resolve action
    /// }
    /// </code></example>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Parameter)]
    public sealed class AspMvcActionSelectorAttribute : Attribute
    {
    }

    // Razor attributes

    /// <summary>
    /// Razor attribute. Indicates that a parameter or a method is a Razor section.
    /// Use this attribute for custom wrappers similar to
    /// <c>System.Web.WebPages.WebPageBase.RenderSection(String)</c>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter, Inherited = true)]
    public sealed class RazorSectionAttribute : Attribute
    {
    }

    /// <summary>
    /// Applying BaseTypeRequired to itself limits this attribute to classes that derive from
    /// Attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    [BaseTypeRequired(typeof(Attribute))]
    public sealed class BaseTypeRequiredAttribute : Attribute
    {
        public BaseTypeRequiredAttribute(Type baseType)
        {
            // Each use carries one base type; AllowMultiple lets several uses on one class list
            // more.
            BaseTypes = new[] { baseType };
        }

        public Type[] BaseTypes { get; private set; }
    }

    /// <summary>
    /// Indicates that the function argument should be string literal and match one
    /// of the parameters of the caller function. For example, ReSharper annotates
    /// the parameter of <see cref="System.ArgumentNullException"/>.
    /// </summary>
    /// <example>
    /// <code>
    /// void Foo(string param) {
    ///   if (param == null)
    ///     throw new ArgumentNullException("par"); // Warning: Cannot resolve symbol
    /// }
    /// </code>
    /// </example>
    [AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false, Inherited = true)]
    public sealed class InvokerParameterNameAttribute : Attribute
    {
    }

    /// <summary>
    /// Used for marking public API.
    /// </summary>
    [MeansImplicitUse]
    public sealed class PublicAPIAttribute : Attribute
    {
        /// <summary>
        /// Carries no state; it marks its target for code analysis only.
        /// </summary>
        public PublicAPIAttribute()
        {

        }

        /// <summary>
        /// The comment is accepted but not stored, so it can be read only from attribute metadata.
        /// </summary>
        public PublicAPIAttribute(string comment)
        {

        }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
    public class AspChildControlTypeAttribute : Attribute
    {
        /// <summary>
        /// Neither argument is stored, so both can be read only from attribute metadata.
        /// </summary>
        public AspChildControlTypeAttribute(string tagName, Type controlType)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public class AspTypePropertyAttribute : Attribute
    {
        /// <summary>
        /// Set only through the constructor.
        /// </summary>
        [PublicAPI]
        public bool CreateConstructorReferences { get; private set; }

        /// <summary>
        /// The flag given here is the only value CreateConstructorReferences ever holds.
        /// </summary>
        public AspTypePropertyAttribute(bool createConstructorReferences)
        {
            CreateConstructorReferences = createConstructorReferences;
        }
    }

    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public class AspMethodPropertyAttribute : Attribute
    {
    }

	/// <summary>
	/// A marker with no members, allowed on methods and properties.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, Inherited = true)]
	public class AspDataFieldAttribute : Attribute
	{
	}
}
