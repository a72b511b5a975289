using System;
using System.IO;
using GemBox.Presentation.External.Emf.Enums;

namespace GemBox.Presentation.External.Emf;

/// <summary>
/// Record with no payload of its own: only the type and size held by the base are kept. Create
/// never reads from the stream, so any bytes after the record header stay unread. Equality and hash
/// code come from the base fields alone, and a record of any other runtime type never compares
/// equal, because every Equals overload routes through the "as GenericEmfRecord" cast.
/// </summary>
internal sealed class GenericEmfRecord : EmfRecord {
    /// <summary>
    /// Initializes a new instance of the <see cref="GenericEmfRecord"/> class.
    /// </summary>
    /// <param name="emrType">The type of the emr.</param>
    /// <param name="emrSize">Size of the emr.</param>
    private GenericEmfRecord( EmfRecordType emrType, uint emrSize ) : base( emrType, emrSize ) {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="GenericEmfRecord"/> class.
    /// </summary>
    /// <param name="source">The source.</param>
    protected GenericEmfRecord( GenericEmfRecord source ) : base( source ) {
    }
    
    /// <inheritdoc />
    protected override Type GetRuntimeType() => typeof( GenericEmfRecord );
    
    /// <summary>
    /// Creates a new instance of the <see cref="GenericEmfRecord"/> class.
    /// </summary>
    /// <param name="stream">The stream.</param>
    /// <param name="emrType">The type of the emr.</param>
    /// <param name="emrSize">Size of the emr.</param>
    public static GenericEmfRecord Create( Stream stream, EmfRecordType emrType, uint emrSize ) => new( emrType, emrSize );

    /// <inheritdoc/>
    public override string ToString() {
        var result = new System.Text.StringBuilder( "{" );

        result.Append( "EmfHeaderRecord" );
        // The space before the closing brace is added only when a field was written, so an empty
        // record prints without a trailing gap.
        if ( AppendFields( result ) )
            result.Append( ' ' );
        result.Append( '}' );

        return result.ToString();
    }

    /// <inheritdoc/>
    protected override bool AppendFields( System.Text.StringBuilder stringBuilder ) {
        // Adds no fields of its own, so the result is exactly whether the base wrote any.
        bool hasMembers = base.AppendFields( stringBuilder );
        return hasMembers;
    }
    
    /// <summary>
    /// Implements the operator !=.
    /// </summary>
    /// <param name="a">A.</param>
    /// <param name="b">The b.</param>
    /// <returns>The result of the operator.</returns>
    public static bool operator !=( GenericEmfRecord a, GenericEmfRecord b ) => !( a == b );

    /// <summary>
    /// Implements the operator ==.
    /// </summary>
    /// <param name="a">A.</param>
    /// <param name="b">The b.</param>
    /// <returns>The result of the operator.</returns>
    public static bool operator ==( GenericEmfRecord a, GenericEmfRecord b ) =>
        ( a is null && b is null ) || ( a is not null && a.Equals( b ) );

    /// <summary>
    /// Serves as the default hash function.
    /// </summary>
    /// <returns>A hash code for the current object.</returns>
    public override int GetHashCode() => base.GetHashCode();

    /// <inheritdoc/>
    public override bool Equals( object? obj ) => Equals( obj as GenericEmfRecord );

    /// <inheritdoc/>
    public sealed override bool Equals( EmfRecord? other ) => Equals( (object?)other );

    /// <summary>
    /// Returns a value that indicates whether the <see cref="GenericEmfRecord"/> objects are equal.
    /// </summary>
    /// <param name="other">The instance to compare to on inequality.</param>
    /// <returns><c>true</c> if the <see cref="GenericEmfRecord"/> objects are equal; otherwise, <c>false</c>.</returns>
    public bool Equals( GenericEmfRecord? other ) => ReferenceEquals( this, other ) || base.Equals( other );

    /// <summary>
    /// Creates a new object that is a copy of the current instance.
    /// </summary>
    /// <returns>A new object that is a copy of this instance.</returns>
    public override EmfRecord Clone() => new GenericEmfRecord( this );
}
