using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace MivoRa.Session;

/// <summary>
/// An immutable sequence with value equality. Construction takes
/// ownership of the array handed in - it is never exposed.
/// </summary>
[CollectionBuilder(typeof(ValueList), nameof(ValueList.Create))]
[JsonConverter(typeof(ValueListConverter))]
public sealed class ValueList<T> : IReadOnlyList<T>, IEquatable<ValueList<T>>
{
    /// <summary>
    /// The one shared instance of the empty sequence.
    /// <see cref="Own"/> of an empty array yields it.
    /// </summary>
    public static readonly ValueList<T> Empty = new([]);

    private readonly T[] items;

    private ValueList(T[] items) => this.items = items;

    /// <summary>Takes ownership of <paramref name="items"/> - the
    /// caller must not keep that reference. Empty arrays share <see cref="Empty"/>.</summary>
    internal static ValueList<T> Own(T[] items) =>
        items.Length == 0 ? Empty : new ValueList<T>(items);

    public T this[int index] => items[index];

    public int Count => items.Length;

    public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)items).GetEnumerator();

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => items.GetEnumerator();

    /// <summary>
    /// Reference equality is a shortcut only; two distinct lists with equal items in the same order
    /// are equal, and null never is.
    /// </summary>
    public bool Equals(ValueList<T>? other) =>
        other is not null
        && (ReferenceEquals(this, other) || items.AsSpan().SequenceEqual(other.items));

    public override bool Equals(object? obj) => Equals(obj as ValueList<T>);

    /// <summary>
    /// Hashes every item in order, so equal lists hash alike; the cost grows with the length on
    /// each call.
    /// </summary>
    public override int GetHashCode()
    {
        var h = new HashCode();
        foreach (var item in items)
        {
            h.Add(item);
        }

        return h.ToHashCode();
    }

    public override string ToString() => "[" + string.Join(", ", items) + "]";

    public static bool operator ==(ValueList<T>? a, ValueList<T>? b) =>
        a is null ? b is null : a.Equals(b);

    public static bool operator !=(ValueList<T>? a, ValueList<T>? b) => !(a == b);
}

/// <summary>
/// The factory collection expressions dispatch to, and conversion from
/// plain sequences.
/// </summary>
public static class ValueList
{
    /// <summary>Builds an immutable sequence - backs C# collection
    /// expressions: <c>ValueList&lt;T&gt; xs = [.. a, .. b];</c>.
    /// Copies the span.</summary>
    public static ValueList<T> Create<T>(ReadOnlySpan<T> items) => ValueList<T>.Own(items.ToArray());

    /// <summary>Converts an enumerable to the immutable sequence. A
    /// <see cref="ValueList{T}"/> is returned as it is; anything else is
    /// copied.</summary>
    public static ValueList<T> ToValueList<T>(this IEnumerable<T> items) =>
        items as ValueList<T> ?? ValueList<T>.Own(items.ToArray());
}

/// <summary>Round-trips the immutable sequence through a JSON array -
/// without it the plain serializer sees no public properties on the
/// type.</summary>
sealed class ValueListConverter : JsonConverterFactory
{
    public override bool CanConvert(Type typeToConvert) =>
        typeToConvert.IsGenericType
        && typeToConvert.GetGenericTypeDefinition() == typeof(ValueList<>);

    public override JsonConverter CreateConverter(Type typeToConvert, JsonSerializerOptions options) =>
        (JsonConverter)Activator.CreateInstance(
            typeof(Of<>).MakeGenericType(typeToConvert.GetGenericArguments()[0]))!;

    private sealed class Of<T> : JsonConverter<ValueList<T>>
    {
        /// <summary>
        /// A JSON null is rejected rather than read as empty; an empty array yields the shared
        /// Empty.
        /// </summary>
        public override ValueList<T> Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) =>
            ValueList<T>.Own(JsonSerializer.Deserialize<T[]>(ref reader, options)
                ?? throw new JsonException("expected an array"));

        /// <summary>
        /// Writes a copy as a plain array, so the output holds only the items.
        /// </summary>
        public override void Write(Utf8JsonWriter writer, ValueList<T> value, JsonSerializerOptions options) =>
            JsonSerializer.Serialize(writer, value.ToArray(), options);
    }
}
