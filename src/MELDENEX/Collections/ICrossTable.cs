using System;
using System.Collections.Generic;

namespace MELDENEX.Collections {
  /// <summary>
  /// A table of values keyed by row and column, enumerated as row-column pairs with their values.
  /// </summary>
  public interface ICrossTable<TRow, TCol, TValue> : IEnumerable<KeyValuePair<Tuple<TRow, TCol>, TValue>> { }
}
