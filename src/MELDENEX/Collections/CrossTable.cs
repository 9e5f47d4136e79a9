using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;
using MELDENEX.Linq;

namespace MELDENEX.Collections {
  /// <summary>
  /// Non generic super class for <see cref="CrossTable{TRow,TCol,TValue}"/>, used to make table assets work in Unity.
  /// </summary>
  public abstract class CrossTable { }

  /// <summary>
  /// Container that stores a sparse matrix of values with keys in two dimensions: rows and columns.
  /// </summary>
  /// <remarks>
  /// <para>The values are stored in an underlying <see cref="List{T}"/> so that changing the dimensions requires
  /// a reshuffle of the entire table content. For best performance workflow should revolve around setting only values
  /// and use changes to dimensions only sparringly.</para>
  /// <para>The table matrix is dense, i.e each cell contains a value, which is initialized to <see langword="default"/> of <typeparamref name="TValue"/> when it's added.
  /// Because of this two variants of methods on adding/removing rows/columns: one that indicates success by its return using <see cref="TryGetValue"/> and one that throws when the cell is not found using <see cref="this[TRow,TCol]"/>.</para>  
  /// </remarks>
  /// <typeparam name="TRow">Type of key for one dimension/axis of the table.</typeparam>
  /// <typeparam name="TCol">Type of key for other dimension/axis of the table.</typeparam>
  /// <typeparam name="TValue">Type of value that each table cell stores.</typeparam>
  [SuppressMessage( "Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "MELDENEX.Collections.CrossTable`3",
    Justification = "As specific columns and rows are found using reference equality, the word column isn't relevant to finding. Just like list elements." )]
  public class CrossTable<TRow, TCol, TValue> : CrossTable, ICrossTable<TRow, TCol, TValue> {
    /// <summary>Keys for the rows.</summary>
    [SerializeField] private List<TRow> m_rows = new List<TRow>();

    /// <summary>Keys for the columns.</summary>
    [SerializeField] private List<TCol> m_columns = new List<TCol>();

    /// <summary>Values of cells. Each row is stored sequentially, e.g. values of cells in row <c>n</c> comes before the values in row <c>n+1</c>.</summary>
    [SerializeField] private List<TValue> m_values = new List<TValue>();

    /// <summary>Collection containing the table's row keys.</summary>
    public ICollection<TRow> Rows { get { return m_rows.AsReadOnly(); } }

    /// <summary>Collection containing the table's column keys.</summary>
    public ICollection<TCol> Columns { get { return m_columns.AsReadOnly(); } }

    /// <summary>Collection containing the table's values.</summary>
    public ICollection<TValue> Values { get { return m_values.AsReadOnly(); } }

    /// <summary>Gets the number of rows in the table.</summary>
    /// <value>The number of rows in the table.</value>
    public int RowCount { get { return m_rows.Count; } }

    /// <summary>Gets the number of columns in the table.</summary>
    /// <value>The number of columns in the table.</value>
    public int ColumnCount { get { return m_columns.Count; } }

    /// <summary>Gets the number of values stored in the table.</summary>
    /// <value>The number of values stored in the table.</value>
    public int Count { get { return m_values.Count; } }

    /// <summary>Creates an enumerator for row-column pairs and their contained values.</summary>
    /// <returns>Enumerator iterating <see cref="KeyValuePair{Tuple{TRow,TCol},TValue}"/>.</returns>
    /// <remarks>All cell values are included in the enumeration, even if nothing has been assigned to a cell, which will be <see langword="default"/>.</remarks>
    public IEnumerator<KeyValuePair<Tuple<TRow, TCol>, TValue>> GetEnumerator() {
      // Values are stored row by row, so walking columns inside rows matches the order of m_values
      // one to one.
      var row_enum    = m_rows.GetEnumerator();
      var value_enum  = m_values.GetEnumerator();
      while ( row_enum.MoveNext() ) {
        var column_enum = m_columns.GetEnumerator();
        while ( column_enum.MoveNext() ) {
          // The dense layout keeps m_values at exactly RowCount * ColumnCount entries, so this
          // never runs past the end.
          value_enum.MoveNext();
          // NOTE: This tuple is allocated on a per iteration basis and we don't expect that to cause a problem as enumerations are usually not done each frame.
          yield return new KeyValuePair<Tuple<TRow, TCol>, TValue>( new Tuple<TRow, TCol>( row_enum.Current, column_enum.Current ), value_enum.Current );
        }
      }
    }

    /// <summary>Same as <see cref="GetEnumerator"/>, but with weakly typed iterator.</summary>
    /// <returns>Enumerator over <see cref="KeyValuePair{Tuple{TRow,TCol},TValue}"/>.</returns>
    [SuppressMessage( "Microsoft.Usage", "CA2225:OperatorOverloadsHaveNamedAlternates" )]
    IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

    /// <summary>Tests if a given row object is stored in the table.</summary>
    /// <param name="row">The row key to test.</param>
    /// <returns><see langword="true"/> if the row key is found, <see langword="false"/> otherwise.</returns>
    public bool ContainsRow( TRow row ) { return m_rows.Contains( row ); }

    /// <summary>Tests if a given column object is stored in the table.</summary>
    /// <param name="column">The column key to test.</param>
    /// <returns><see langword="true"/> if the column key is found, <see langword="false"/> otherwise.</returns>
    public bool ContainsColumn( TCol column ) { return m_columns.Contains( column ); }

    /// <summary>Finds out if a value is available for the specific row and column pair.</summary>
    /// <param name="row">Row key to find.</param>
    /// <param name="column">Column key to find.</param>
    /// <returns><see langword="true"/> if the value exists, <see langword="false"/> otherwise.</returns>
    /// <remarks>This function evaluates to <c><see cref="ContainsRow"/>(row) &amp;&amp; <see cref="ContainsColumn"/>(column)</c>.</remarks>
    public bool Contains( TRow row, TCol column ) { return ContainsRow( row ) && ContainsColumn( column ); }

    /// <summary>Adds a row key to the table.</summary>
    /// <param name="row">The row key to add.</param>
    /// <exception cref="ArgumentNullException"><paramref name="row"/> is <see langword="null"/>.</exception>
    /// <exception cref="ArgumentException">A row object <c>==</c> <paramref name="row"/> is already in the table.</exception>
    /// <remarks>As the table has a dense matrix of values, adding a new row fills all columns with default values for the row.</remarks>
    public void AddRow( TRow row ) {
      // Null is rejected because it would also break IndexOf lookups; duplicates would make the
      // second row unreachable.
      if ( row == null ) { throw new ArgumentNullException( "row" ); }
      if ( ContainsRow( row ) ) { throw new ArgumentException( "row already in table" ); }
      m_rows.Add( row );
      // Grows the capacity once so that AddRange does not reallocate more than once.
      m_values.Capacity = Mathf.Max( m_values.Capacity, m_values.Count + m_columns.Count );
      // A new row goes at the end of the list, so its cells are simply appended.
      m_values.AddRange( Enumerable.Repeat( default(TValue), m_columns.Count ) );
    }

    /// <summary>Adds a column key to the table.</summary>
    /// <param name="column">The column key to add.</param>
    /// <exception cref="ArgumentNullException"><paramref name="column"/> is <see langword="null"/>.</exception>
    /// <exception cref="ArgumentException">A column object <c>==</c> <paramref name="column"/> is already in the table.</exception>
    /// <remarks>As the table has a dense matrix of values, adding a new column fills all rows with default values for the column.</remarks>
    public void AddColumn( TCol column ) {
      if ( column == null ) { throw new ArgumentNullException( "column" ); }
      if ( ContainsColumn( column ) ) { throw new ArgumentException( "column already in table" ); }
      m_columns.Add( column );
      m_values.Capacity = Mathf.Max( m_values.Capacity, m_values.Count + m_rows.Count );
      // Inserts one cell at the end of each row, going forward. With 2 rows and the column count
      // now 3, inserts go at index 2 and then 5, each counted after earlier inserts have shifted
      // the list.
      for ( int index = m_columns.Count - 1 ; index < m_rows.Count * m_columns.Count ; index += m_columns.Count ) { m_values.Insert( index, default(TValue) ); }
    }

    /// <summary>Removes a row from the table.</summary>
    /// <param name="row">The row key to remove.</param>
    /// <returns><see langword="true"/> if removal was successful, <see langword="false"/> otherwise.</returns>
    /// <remarks><para>Even if the table doesn't contain a value for the row key, the method returns <see langword="false"/>, meaning the method cannot be used to distinguish
    /// between table not containing row and actual removal.</para><para>If there is a row key <c>==</c> <paramref name="row"/> in the table, all values pertaining to it are removed and <see langword="true"/> is returned.</para></remarks>
    /// <exception cref="ArgumentNullException"><paramref name="row"/> is <see langword="null"/>, which is never a valid key.</exception>
    public bool RemoveRow( TRow row ) {
      if ( row == null ) { throw new ArgumentNullException( "row" ); }
      var index = m_rows.IndexOf( row );
      if ( index == -1 ) { return false; }
      m_rows.RemoveAt( index );
      // Rows are contiguous, so a row is one block starting at index * ColumnCount.
      m_values.RemoveRange( index * m_columns.Count, m_columns.Count );
      return true;
    }

    /// <summary>Removes a golumn from the table.</summary>
    /// <param name="column">The column key to remove.</param>
    /// <returns><see langword="true"/> if removal was successful, <see langword="false"/> otherwise.</returns>
    /// <remarks><para>Even if the table doesn't contain a value for the column key, the method returns <see langword="false"/>, meaning the method cannot be used to distinguish
    /// between table not containing column and actual removal.</para><para>If there is a column key <c>==</c> <paramref name="column"/> in the table, all values pertaining to it are removed and <see langword="true"/> is returned.</para></remarks>
    /// <exception cref="ArgumentNullException"><paramref name="column"/> is <see langword="null"/>, which is never a valid key.</exception>
    public bool RemoveColumn( TCol column ) {
      if ( column == null ) { throw new ArgumentNullException( "column" ); }
      var index = m_columns.IndexOf( column );
      if ( index == -1 ) { return false; }
      // Goes backwards so removals do not shift the indexes still to be removed; the column count
      // still includes the column being removed, so the columns list must be updated only
      // afterward.
      for ( int i = m_rows.Count - 1 ; i >= 0 ; --i ) { m_values.RemoveAt( i * m_columns.Count + index ); }
      m_columns.RemoveAt( index );
      return true;
    }

    /// <summary>Enumerates the all cells for a given row.</summary>
    /// <param name="row">The row to enumerate over.</param>
    /// <returns>Enumerator for values in the row.</returns>
    /// <exception cref="KeyNotFoundException">If <paramref name="row"/> is not in the table, <see cref="KeyNotFoundException"/> is thrown when the enumerator is created.</exception>
    /// <remarks>If <see cref="RemoveRow"/> is called after enumeration, the return enumerator <see cref="IEnumerator{T}.Current"/> may throw <see cref="ArgumentOutOfRangeException"/> if it
    /// references a row no longer in the table during iteration.</remarks>
    public IEnumerable<TValue> GetRow( TRow row ) {
      // Because this is an iterator, the lookup and the KeyNotFoundException happen on the first
      // MoveNext, not when GetRow is called.
      var index = m_rows.IndexOf( row );
      if ( index == -1 ) { throw new KeyNotFoundException( "row not in table" ); }
      // Bounds are computed once; changing the table during enumeration reads the wrong cells or
      // goes out of range.
      for ( int i = index * m_columns.Count ; i < ( index + 1 ) * m_columns.Count ; ++i ) { yield return m_values[i]; }
    }

    /// <summary>Enumerates the all cells for a given column.</summary>
    /// <param name="column">The column to enumerate over.</param>
    /// <returns>Enumerator for values in the column.</returns>
    /// <exception cref="KeyNotFoundException">If <paramref name="column"/> is not in the table, <see cref="KeyNotFoundException"/> is thrown when the enumerator is created.</exception>
    /// <remarks>If <see cref="RemoveColumn"/> is called after enumeration, the return enumerator <see cref="IEnumerator{T}.Current"/> may throw <see cref="ArgumentOutOfRangeException"/> if it
    /// references a columns no longer in the table during iteration.</remarks>
    public IEnumerable<TValue> GetColumn( TCol column ) {
      var index = m_columns.IndexOf( column );
      if ( index == -1 ) { throw new KeyNotFoundException( "column not in table" ); }
      // Steps one full row at a time; with 3 columns, column 1 reads indexes 1, 4, 7 and so on.
      for ( int i = index ; i < m_values.Count ; i += m_columns.Count ) { yield return m_values[i]; }
    }

    /// <summary>Computes the effective index into <see cref="m_values"/> given the two keys.</summary>
    /// <param name="row">Key to row (<see langword="null"/> not allowed).</param>
    /// <param name="column">Key to column (<see langword="null"/> not allowed).</param>
    /// <returns>The index if it was found, otherwise <c>-1</c>.</returns>
    /// <remarks>If an index other than <c>-1</c> is returned, then the row and column pairs are stored sequentially, i.e.
    /// values in row <c>n</c> come after values in row <c>n-1</c> in the underlying list, and values in row <c>n+1</c> comes after values in row <c>n</c>.</remarks>
    private int FindIndex( TRow row, TCol column ) {
      var row_index = m_rows.IndexOf( row );
      if ( row_index == -1 ) { return -1; }
      var column_index = m_columns.IndexOf( column );
      if ( column_index == -1 ) { return -1; }
      // For example, row 2 and column 1 in a 3-column table map to index 2*3+1 = 7.
      return row_index * m_columns.Count + column_index;
    }

    /// <summary>Try to get a stored value in the table.</summary>
    /// <param name="row">The row key to search for.</param>
    /// <param name="column">The column key to search for.</param>
    /// <param name="value">Value for key if successful, otherwise <see langword="default"/> value for <typeparamref name="TValue"/>.</param>
    /// <returns><see langword="true"/> if there was a value for the given row-column keys, <see langword="false"/> otherwise.</returns>
    public bool TryGetValue( TRow row, TCol column, out TValue value ) {
      var index = FindIndex( row, column );
      // Every row and column pair that exists has a cell in the dense layout, so a found index is
      // always a valid value.
      if ( index != -1 ) { value = m_values[ index ]; return true; }
      value = default(TValue); return false;
    }

    /// <summary>Gets or sets a value in the table.</summary>
    /// <value>The value.</value>
    /// <param name="row">The row key to search for.</param>
    /// <param name="column">The column key to search for.</param>
    /// <returns>The value for the cell with indicated row and column.</returns>
    /// <exception cref="KeyNotFoundException">Thrown if there is no cell in the table with the indicated row and column keys.</exception>
    public TValue this[ TRow row, TCol column ] {
      get {
        var index = FindIndex( row, column );
        if ( index == -1 ) { throw new KeyNotFoundException(); }
        return m_values[ index ];
      }
      // Only overwrites an existing cell; it never adds a row or column, so unknown keys throw.
      set {
        var index = FindIndex( row, column );
        if ( index == -1 ) { throw new KeyNotFoundException(); }
        m_values[ index ] = value;
      }
    }
  }
}
