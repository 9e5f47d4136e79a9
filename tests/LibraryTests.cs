/*
 * Unit tests for library parts that need no frames: CrossTable, the Event registry, reactive
 * operators on Subject, MathfX, flag extensions on int, Hash, enumerable helpers, Guid and enum
 * helpers, structure marshalling, dispose helpers, and DebugX drawing through an IDrawer. Each
 * test builds its own inputs and checks exact outputs, often with values worked out by hand.
 * EnumerableHelpers seeds UnityEngine.Random so that its shuffle gives the same order on every
 * run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.InteropServices;
using MELDENEX;
using MELDENEX.Collections;
using MELDENEX.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class LibraryTests
    {
        [Fact]
        public void CrossTableKeepsEachCellThroughColumnChanges()
        {
            var table = new CrossTable<string, int, float>();
            table.AddRow("a");
            table.AddColumn(1);
            table.AddColumn(2);
            // Row b is added after columns 1 and 2 exist, yet it still gets cells for them; b:1
            // reads 0 later.
            table.AddRow("b");
            table.AddColumn(3);
            table["a", 1] = 1f;
            table["a", 3] = 3f;
            table["b", 2] = 5f;
            table["b", 3] = 6f;

            // Before the removal, row a holds 1, 0 and 3 in columns 1, 2 and 3, and row b holds 0,
            // 5 and 6. Dropping column 2 removes a's 0 and b's 5.
            Assert.True(table.RemoveColumn(2));

            Assert.Equal(new[] { 1f, 3f }, table.GetRow("a").ToArray());
            Assert.Equal(new[] { 0f, 6f }, table.GetRow("b").ToArray());
            // Count counts every cell, including unset ones: 2 rows times 2 columns.
            Assert.Equal(4, table.Count);
            Assert.Equal(new[] { 3f, 6f }, table.GetColumn(3).ToArray());
            Assert.True(table.RemoveRow("a"));
            // Enumeration yields cells keyed by the (row, column) tuple, in column order within
            // the row.
            Assert.Equal(new[] { "b:1=0", "b:3=6" }, table.Select(c => c.Key.Item1 + ":" + c.Key.Item2 + "=" + c.Value).ToArray());
        }

        [Fact]
        public void CrossTableMissingOrDuplicateKeysThrowOrAnswerFalse()
        {
            var table = new CrossTable<string, string, int>();
            table.AddRow("r");
            table.AddColumn("c");
            int value;
            // A missing key makes TryGetValue return false, while the indexer throws on both get
            // and set.
            Assert.False(table.TryGetValue("r", "x", out value));
            Assert.True(table.TryGetValue("r", "c", out value));
            Assert.Throws<KeyNotFoundException>(() => table["x", "c"]);
            Assert.Throws<KeyNotFoundException>(() => table["r", "x"] = 1);
            // The missing-key errors show up when the row or column sequence is enumerated by
            // ToArray.
            Assert.Throws<KeyNotFoundException>(() => table.GetRow("x").ToArray());
            Assert.Throws<KeyNotFoundException>(() => table.GetColumn("x").ToArray());
            Assert.False(table.RemoveRow("x"));
            Assert.False(table.RemoveColumn("x"));
            // Adding an existing key throws ArgumentException, and a null key throws
            // ArgumentNullException, even on removal.
            Assert.Throws<ArgumentException>(() => table.AddRow("r"));
            Assert.Throws<ArgumentException>(() => table.AddColumn("c"));
            Assert.Throws<ArgumentNullException>(() => table.AddRow(null));
            Assert.Throws<ArgumentNullException>(() => table.RemoveColumn(null));
            Assert.False(table.Contains("r", "x"));
        }

        /// <summary>
        /// A single-member enum used to show that an enum id and a string with the same name are
        /// different keys.
        /// </summary>
        enum Channel
        {
            A
        }

        [Fact]
        public void EventGivesOneSubjectPerIdAndRefusesAnotherType()
        {
            Subject<int> subject = MELDENEX.Event.Get<int>("library-event");
            // The registry returns one subject per id. Asking for the same id with another value
            // type throws UnityException instead of returning a second subject.
            Assert.Same(subject, MELDENEX.Event.Get<int>("library-event"));
            Assert.Throws<UnityException>(() => MELDENEX.Event.Get<string>("library-event"));
            Assert.NotSame(MELDENEX.Event.Get<int>(Channel.A), MELDENEX.Event.Get<int>("A"));
        }

        [Fact]
        public void FilteringOperatorsPassOnWhatTheirSummariesSay()
        {
            var source = new Subject<int>();
            var where = new List<int>();
            var whereIndexed = new List<int>();
            var select = new List<string>();
            var distinct = new List<int>();
            var sums = new List<int>();
            var products = new List<int>();
            var seeded = new List<string>();
            source.Where(x => x % 2 == 0).Subscribe(where.Add);
            source.Where((x, i) => i >= 3).Subscribe(whereIndexed.Add);
            source.Select((x, i) => i + ":" + x).Subscribe(select.Add);
            // The source gives 1, 1, 2, 1, 4. Distinct drops only a value equal to the one just
            // before it, so the later 1 passes again.
            source.Distinct().Subscribe(distinct.Add);
            // Each Aggregate emits its running result after every value. Without a seed, the first
            // value starts the result: sums 1,2,4,5,9 and products 1,1,2,2,8. The string seed
            // appends each value in turn, ending at "11214".
            source.Aggregate((a, x) => a + x).Subscribe(sums.Add);
            source.Aggregate((a, x) => a * x).Subscribe(products.Add);
            source.Aggregate("", (a, x) => a + x).Subscribe(seeded.Add);
            foreach (int x in new[] { 1, 1, 2, 1, 4 }) source.OnNext(x);

            Assert.Equal(new[] { 2, 4 }, where);
            // The index counts every value the source gives, so only indexes 3 and 4 pass.
            Assert.Equal(new[] { 1, 4 }, whereIndexed);
            Assert.Equal(new[] { "0:1", "1:1", "2:2", "3:1", "4:4" }, select);
            Assert.Equal(new[] { 1, 2, 1, 4 }, distinct);
            Assert.Equal(new[] { 1, 2, 4, 5, 9 }, sums);
            Assert.Equal(new[] { 1, 1, 2, 2, 8 }, products);
            Assert.Equal("11214", seeded.Last());
        }

        [Fact]
        public void CombiningOperatorsCompleteAndSwitchAsTheirSummariesSay()
        {
            var source = new Subject<int>();
            var other = new Subject<int>();
            var merged = new List<int>();
            var take = new List<int>();
            var takeWhile = new List<int>();
            var takeUntil = new List<int>();
            bool mergeDone = false, takeDone = false, whileDone = false;
            // Merge completes only once both sources have completed. The other source ends before
            // the source does, so mergeDone stays false until the source completes.
            source.Merge(other).Subscribe(merged.Add, e => { }, () => mergeDone = true);
            source.Take(2).Subscribe(take.Add, e => { }, () => takeDone = true);
            // TakeWhile completes at the first value that fails the test (3), and it passes
            // nothing after that, not even the later 1.
            source.TakeWhile(x => x < 3).Subscribe(takeWhile.Add, e => { }, () => whileDone = true);
            // TakeUntil stops as soon as the other source emits 10, so 3 and 1 never reach it.
            source.TakeUntil(other).Subscribe(takeUntil.Add);

            source.OnNext(1);
            source.OnNext(2);
            Assert.True(takeDone);
            other.OnNext(10);
            other.OnCompleted();
            Assert.False(mergeDone);
            source.OnNext(3);
            source.OnNext(1);
            Assert.True(whileDone);
            source.OnCompleted();
            Assert.True(mergeDone);

            Assert.Equal(new[] { 1, 2, 10, 3, 1 }, merged);
            Assert.Equal(new[] { 1, 2 }, take);
            Assert.Equal(new[] { 1, 2 }, takeWhile);
            Assert.Equal(new[] { 1, 2 }, takeUntil);
        }

        [Fact]
        public void SelectManyKeepsOnlyTheLatestInnerStream()
        {
            var outer = new Subject<string>();
            var inners = new Dictionary<string, Subject<int>> { { "a", new Subject<int>() }, { "b", new Subject<int>() } };
            var results = new List<string>();
            // Each new outer key drops the previous inner stream. After "b" arrives, a's value 2
            // is ignored, and the result selector joins key and value into "b3".
            outer.SelectMany(k => inners[k], (k, v) => k + v).Subscribe(results.Add);
            outer.OnNext("a");
            inners["a"].OnNext(1);
            outer.OnNext("b");
            inners["a"].OnNext(2);
            inners["b"].OnNext(3);
            Assert.Equal(new[] { "a1", "b3" }, results);
        }

        [Fact]
        public void SubjectsEndOnErrorAndSurviveAThrowingObserver()
        {
            var source = new Subject<int>();
            var got = new List<int>();
            var calls = new List<string>();
            // This observer throws on every value. The test expects the exception to be logged
            // once in Debug.s_exceptions and later observers to still receive 4.
            source.Subscribe(x => { throw new InvalidOperationException(); });
            source.Subscribe(got.Add, e => calls.Add("error"), () => calls.Add("completed"));
            source.Select(x => x).Subscribe(x => { }, e => calls.Add("select error"), () => calls.Add("select completed"));
            int logged = Debug.s_exceptions.Count;
            source.OnNext(4);
            // The error reaches the error callbacks of both the direct and the Select-chained
            // subscribers, never their completion callbacks, and the value 5 sent after the error
            // reaches no one.
            source.OnError(new Exception());
            source.OnNext(5);
            Assert.Equal(new[] { 4 }, got);
            Assert.Equal(new[] { "error", "select error" }, calls);
            Assert.Equal(logged + 1, Debug.s_exceptions.Count);

            var observer = Observer.Create<int>(null, null, null);
            var observable = new System.Observable<int>();
            IDisposable subscription = observable.Subscribe(observer);
            // The same observer cannot subscribe twice to one observable at the same time.
            // Disposing the first subscription allows it again.
            Assert.ThrowsAny<Exception>(() => observable.Subscribe(observer));
            subscription.Dispose();
            observable.Subscribe(observer);
        }

        [Fact]
        public void MathfXAnglesSnapsRangesAndSequences()
        {
            // 540 minus 360 is 180, which stays 180, so +180 lies inside the normalized range.
            // -450 plus 360 gives -90.
            Assert.Equal(180f, MathfX.NormalizeAngle180(540f));
            Assert.Equal(-90f, MathfX.NormalizeAngle180(-450f));
            // -370 normalizes to -10, which is already inside [-30, 30], so it is returned
            // unchanged. 45 is clamped to 30.
            Assert.Equal(-10f, MathfX.ClampAngle(-370f, -30f, 30f));
            Assert.Equal(30f, MathfX.ClampAngle(45f, -30f, 30f));
            // Snap moves down to the multiple below (-.5 to -1, 2.7 to 2), unlike Round below,
            // which goes to the nearest whole number.
            Assert.Equal(-1f, MathfX.Snap(-.5f, 1f));
            Assert.Equal(2f, MathfX.Snap(2.7f, 1f));
            Assert.Equal(new Vector3(0f, 2f, -2f), MathfX.Snap(new Vector3(.5f, 2.5f, -1.5f), 1f));
            Assert.Equal(new Vector3(1f, 2f, -2f), MathfX.Round(new Vector3(.6f, 2.4f, -1.6f)));
            // Both bounds count as inside: 3 is in [1, 3], and 1 is in [1, 2].
            Assert.True(MathfX.IsInRange(3, new Vector2i { x = 1, y = 3 }));
            Assert.False(MathfX.IsInRange(4, 1, 3));
            Assert.True(MathfX.IsInRange(1f, new Vector2(1f, 2f)));
            // Five evenly spaced values from 0 to 1 inclusive, with a step of 1/(5-1) = .25.
            Assert.Equal(new[] { 0f, .25f, .5f, .75f, 1f }, MathfX.Range(5));
            // The end is exclusive and the step may be negative; a step of 0 gives an empty
            // sequence rather than looping.
            Assert.Equal(new[] { 0, 2, 4 }, MathfX.Sequence(0, 5, 2));
            Assert.Equal(new[] { 5, 3, 1 }, MathfX.Sequence(5, 0, -2));
            Assert.Empty(MathfX.Sequence(0, 5, 0));
            Assert.Equal(new[] { 0, 1, 2 }, MathfX.Sequence(3));
            float[] sorted = { 0f, 1f, 2f, 3f };
            // 1.5 is equally close to indexes 1 and 2. By default the lower index wins, and
            // passing false picks the upper one.
            Assert.Equal(1, sorted.GetClosestIndexOf(1.5f));
            Assert.Equal(2, sorted.GetClosestIndexOf(1.5f, false));
            // The float Lerp is not clamped: 2 + (4-2) * 1.5 = 5.
            Assert.Equal(5f, MathfX.Lerp(2f, 4f, 1.5f));
        }

        [Fact]
        public void MathfXGeometry()
        {
            Vector2 hit;
            float t;
            Assert.True(MathfX.Intersects(new Vector2(-1, 0), new Vector2(1, 0), new Vector2(0, -1), new Vector2(0, 1), out hit));
            Assert.Equal(Vector2.zero, hit);
            // The two segments are parallel, so there is no crossing and the out parameter t is
            // NaN.
            Assert.False(MathfX.Intersects(new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1), out t));
            Assert.True(float.IsNaN(t));
            // The lines would meet at (2,0), but that point is beyond the first segment's end, so
            // only crossings within both segments count.
            Assert.False(MathfX.Intersects(new Vector2(0, 0), new Vector2(1, 0), new Vector2(2, -1), new Vector2(2, 1)));

            Vector3 projected = Vector3.zero;
            float distance = float.MaxValue;
            MathfX.ProjectOriginOnTriangle(new Vector3(-1, -1, 2), new Vector3(2, -1, 2), new Vector3(-1, 2, 2), ref projected, ref distance);
            Assert.Equal(new Vector3(0, 0, 2), projected);
            // The triangle lies in plane z=2 and contains (0,0), so the foot is (0,0,2). The
            // expected 4 is 2 squared, so distance holds the squared distance.
            Assert.Equal(4f, distance, 4);
            distance = float.MaxValue;
            // The origin is outside this triangle, and the nearest point is on its edge at x=1,
            // giving (1,0,0).
            MathfX.ProjectOriginOnTriangle(new Vector3(1, -1, 0), new Vector3(3, -1, 0), new Vector3(1, 1, 0), ref projected, ref distance);
            Assert.Equal(new Vector3(1, 0, 0), projected);
            distance = .5f;
            // The squared distance to that point is 1, more than the .5 passed in, so distance is
            // left at .5. The ref values are replaced only by a closer point.
            MathfX.ProjectOriginOnTriangle(new Vector3(1, -1, 0), new Vector3(3, -1, 0), new Vector3(1, 1, 0), ref projected, ref distance);
            Assert.Equal(.5f, distance);

            Vector3 a = new Vector3(0, 0, 0), b = new Vector3(1, 0, 0), c = new Vector3(0, 1, 0);
            Assert.Equal(new Vector3(1, 0, 0), MathfX.BaryCoord(a, b, c, a));
            Vector3 centre = MathfX.BaryCoord(a, b, c, (a + b + c) / 3f);
            Assert.Equal(1f / 3f, centre.x, 5);
            Assert.Equal(1f / 3f, centre.z, 5);
            Assert.Equal((a + b + c) / 3f, MathfX.BaryEval(a, b, c, centre));
            // With equal weights, the result is (3+6+9)/3 = 6.
            Assert.Equal(6f, MathfX.BaryEval(3f, 6f, 9f, centre), 4);

            // f = x^2 + 2y has the exact gradient (2x, 2, 0), which is (2, 2, 0) at x=1. The
            // finite-difference step of 1E-3 keeps it within two decimals.
            Vector3 gradient = MathfX.ComputeGradientAt(p => p.x * p.x + 2f * p.y, new Vector3(1, 0, 0), 1E-3f);
            Assert.Equal(2f, gradient.x, 2);
            Assert.Equal(2f, gradient.y, 2);
            Assert.Equal(new Vector3(1, 0, 1), MathfX.ProjectOnPlane(new Vector3(1, 5, 1), Vector3.up));
        }

        [Fact]
        public void MathfXMatricesTransformsVectorsAndSwap()
        {
            Matrix4x4 diagonal = MathfX.DiagonalMatrix(new Vector3(2, 3, 4));
            Assert.Equal(3f, diagonal[1, 1]);
            Assert.Equal(1f, diagonal[3, 3]);
            Matrix4x4 sum = MathfX.AddMatrix(diagonal, Matrix4x4.identity);
            Assert.Equal(4f, sum[1, 1]);
            Assert.Equal(0f, sum[0, 1]);
            // The sum has 1+1 = 2 at [3,3]; subtracting the diagonal's 1 leaves 1.
            Assert.Equal(1f, MathfX.SubMatrix(sum, diagonal)[3, 3]);

            Quaternion quarter = Quaternion.Euler(0, 90, 0);
            // A quarter turn about y maps local (1,0,0) to (0,0,-1). Adding the position (0,0,5)
            // gives (0,0,4), and the inverse maps it back.
            Vector3 world = MathfX.TransformPoint(new Vector3(1, 0, 0), new Vector3(0, 0, 5), quarter);
            // Vector3's == allows for rounding, as in the engine; Equals does not.
            Assert.True(new Vector3(0, 0, 4) == world);
            Assert.True(new Vector3(1, 0, 0) == MathfX.InverseTransformPoint(world, new Vector3(0, 0, 5), quarter));
            Assert.True(new Vector3(0, 0, -1) == MathfX.TransformDirection(Vector3.right, quarter));
            Assert.True(Vector3.right == MathfX.InverseTransformDirection(new Vector3(0, 0, -1), quarter));

            Assert.Equal(new Vector3(3, 2, 5), MathfX.Max(new Vector3(1, 2, 5), new Vector3(3, -2, 0)));
            Assert.Equal(new Vector2(1, -2), MathfX.Min(new Vector2(1, 2), new Vector2(3, -2)));
            // With no vectors given, the component product is one, the empty product.
            Assert.Equal(Vector3.one, MathfX.ComponentProduct());
            Assert.Equal(new Vector3(2, 3, 4), MathfX.ComponentDivide(new Vector3(4, 9, 16), new Vector3(2, 3, 4)));
            Assert.Equal(new Vector3(1, 2, 3), MathfX.Abs(new Vector3(-1, 2, -3)));
            Assert.Equal(new Vector4(0, 1, 1, 0), MathfX.Clamp(new Vector4(-1, 1, 2, 0), new Vector4(0, 0, 0, 0), new Vector4(1, 1, 1, 1)));
            UIVertex from = new UIVertex { position = Vector3.zero }, to = new UIVertex { position = Vector3.one };
            // Unlike the float Lerp above, this Lerp clamps t: t=2 stops at the target position.
            Assert.Equal(Vector3.one, MathfX.Lerp(from, to, 2f).position);
            Assert.Equal(Vector3.one * .5f, MathfX.Lerp(from, to, .5f).position);

            int l = 1, r = 2;
            MathfX.Swap(ref l, ref r);
            Assert.Equal(new[] { 2, 1 }, new[] { l, r });

            Assert.Equal(5f, new Vector2(-5, 1).NormMax());
            Assert.Equal(5f, new Vector3(-5, 1, 0).NormMax());
            Assert.Equal(5f, new Vector4(-5, 1, 0, 0).NormMax());
            // MaxVector keeps only the component with the largest absolute value and zeroes the
            // rest. In (2,-2,1) the tie between x and y goes to x, and in (2,-3) the -3 wins by
            // magnitude.
            Assert.Equal(new Vector3(2, 0, 0), new Vector3(2, -2, 1).MaxVector());
            Assert.Equal(new Vector2(0, -3), new Vector2(2, -3).MaxVector());
            Assert.Equal(new Vector4(0, 0, 0, 9), new Vector4(1, 2, 3, 9).MaxVector());
            Assert.Equal(new Vector2(8, 15), new Vector2(2, 3).ApplyScale(new Vector2(4, 5)));
        }

        [Fact]
        public void IntExtensionsFlagsAndIndexes()
        {
            // 10 is binary 1010, so its set bits are 1 and 3. -1 has all 32 bits set, the last
            // being 31.
            Assert.Equal(new[] { 1, 3 }, 10.ToFlagArray());
            Assert.Equal(31, (-1).ToFlagArray().Last());
            Assert.Equal(3, 8.GetSingleFlagIndex());
            Assert.Equal(0, 1.GetSingleFlagIndex());
            Assert.Equal(-1, 6.GetSingleFlagIndex());
            Assert.Equal(-1, 5.GetSingleFlagIndex());
            Assert.Equal(-1, 0.GetSingleFlagIndex());
            // -8 has bits 3 through 31 set, so, like 6, 5 and 0, it has no single flag and gives
            // -1.
            Assert.Equal(-1, (-8).GetSingleFlagIndex());
            Assert.Equal(10, new[] { 1, 3 }.ToFlag());
            Assert.True(10.HasFlag(8));
            // 12 is 8|4 and 10 lacks the 4 bit, so every bit of the flag must be set.
            Assert.False(10.HasFlag(12));
            // AttributeTargets.Module has the value 2, which is set in 6 (binary 110).
            Assert.True(6.HasFlag(AttributeTargets.Module));
            // AddIndex sets bit 2 (value 4): 10 | 4 = 14. RemoveIndex clears bit 3: 10 minus 8 =
            // 2, and clearing an already clear bit leaves 10.
            Assert.Equal(14, IntExtensions.AddIndex(10, 2));
            Assert.Equal(2, IntExtensions.RemoveIndex(10, 3));
            Assert.Equal(10, IntExtensions.RemoveIndex(10, 2));
            Assert.Equal(new byte[] { 1, 3 }, 10.GetIndexes());
            Assert.Equal(new byte[] { 31 }, int.MinValue.GetIndexes());
        }

        [Fact]
        public void HashDependsOnEveryArgumentAndItsOrder()
        {
            Assert.Equal(Hash.GetHash(1, "a"), Hash.GetHash(1, "a"));
            Assert.NotEqual(Hash.GetHash(1, 2), Hash.GetHash(2, 1));
            Assert.NotEqual(Hash.GetHash(1, 2, 3, 4, 5), Hash.GetHash(1, 2, 3, 4, 6));
            // The expected value starts at 31 and, for each argument in order, multiplies by 8191
            // and adds the argument's hash, which for an int is the int itself. Unchecked lets the
            // product wrap around instead of throwing.
            Assert.Equal(unchecked((((((31 * 8191 + 1) * 8191 + 2) * 8191 + 3) * 8191 + 4) * 8191 + 5) * 8191 + 6), Hash.GetHash(1, 2, 3, 4, 5, 6));
        }

        [Fact]
        public void EnumerableHelpers()
        {
            // A fixed seed makes the shuffle repeatable, so the check that the order changed gives
            // the same result on every run.
            UnityEngine.Random.InitState(3);
            int[] items = { 1, 2, 3, 4, 5, 6 };
            int[] shuffled = IEnumerableExtensions.Shuffle(items).ToArray();
            Assert.Equal(items, shuffled.OrderBy(x => x).ToArray());
            Assert.NotEqual(items, shuffled);
            Assert.Equal(new[] { 1, 3, 5 }, items.IndexesOf(x => x % 2 == 0));
            Assert.Equal(2, items.IndexOfFirst(x => x > 2));
            Assert.Equal(-1, items.IndexOfFirst(x => x > 9));
            Assert.Equal(new[] { "1", "2" }, new[] { 1, 2 }.ConvertAll(x => x.ToString()));
            int next = 0;
            // Generate calls the factory once per element, so the shared counter continues at 4
            // for GenerateArray.
            Assert.Equal(new[] { 1, 2, 3 }, IEnumerableExtensions.Generate(() => ++next, 3));
            Assert.Equal(new[] { 4, 5 }, IEnumerableExtensions.GenerateArray(() => ++next, 2));
            int total = 0;
            IEnumerableExtensions.ForEach(items, x => total += x);
            Assert.Equal(21, total);

            Assert.Contains(items.RandomElement(), items);
            Assert.Contains(((IList<int>)items.ToList()).RandomElement(), items);
            Assert.Contains(((ICollection<int>)new HashSet<int>(items)).RandomElement(), items);
            Assert.Contains(items.Where(x => x > 4).RandomElement(), new[] { 5, 6 });
            // An empty array throws IndexOutOfRangeException rather than returning a default
            // value.
            Assert.Throws<IndexOutOfRangeException>(() => new int[0].RandomElement());
        }

        enum Described
        {
            /// <summary>
            /// Only First carries a description; Second falls back to its name.
            /// </summary>
            [Description("The first")]
            First,
            Second
        }

        [Fact]
        public void GuidsAndEnumHelpers()
        {
            MELDENEX.Guid id = new MELDENEX.Guid("abc");
            Assert.True(id == new MELDENEX.Guid("abc"));
            Assert.True(id == "abc");
            Assert.True("abd" != id);
            Assert.True(id.Equals((object)new MELDENEX.Guid("abc")));
            // The == and != operators compare against a string, but Equals with a string argument
            // returns false.
            Assert.False(id.Equals("abc"));
            Assert.NotEqual(new MELDENEX.Guid(), new MELDENEX.Guid());
            Assert.Equal(System.Guid.Empty.ToString(), MELDENEX.Guid.Empty.ToString());
            Assert.Equal(System.Guid.Empty.ToString(), new MELDENEX.Guid(null).ToString());
            // A Guid built from null prints like Empty but does not compare equal to it.
            Assert.False(new MELDENEX.Guid(null) == MELDENEX.Guid.Empty);

            Assert.Equal("The first", Described.First.GetDescription());
            Assert.Equal("Second", Described.Second.GetDescription());
            // An undefined value has neither attribute nor name, so its number is returned.
            Assert.Equal("5", ((Described)5).GetDescription());
            Assert.Equal("1", Described.Second.Format("d"));
            Assert.Equal(new[] { "First", "Second" }, Enum<Described>.GetNames());
            Assert.Equal(Described.Second, Enum<Described>.Parse("second", true));
            Assert.Throws<ArgumentException>(() => Enum<Described>.Parse("second"));
            Assert.Equal(Described.Second, Enum<Described>.ToObject(1));
            Assert.Equal(typeof(int), Enum<Described>.GetUnderlyingType());
            Assert.Equal(2, Enum<Described>.GetValues().Length);
            Assert.True(typeof(Described).IsEnum());
            Assert.False(typeof(Described).IsClass());
        }

        [StructLayout(LayoutKind.Sequential)]
        struct Sample
        {
            public int id;
            public float weight;
            public short flags;
        }

        [Fact]
        public void MarshallingExtractsStructuresLaidBackToBack()
        {
            // SizeOf includes any padding after the short, so it is the stride between the three
            // structures written back to back.
            int size = Marshal.SizeOf(typeof(Sample));
            IntPtr block = Marshal.AllocHGlobal(size * 3);
            try
            {
                for (int i = 0; i < 3; i++)
                    Marshal.StructureToPtr(new Sample { id = i, weight = i * .5f, flags = (short)(i + 7) }, block + i * size, false);
                Sample[] samples;
                // Index 2 was written with weight 2 * .5 = 1 and flags 2 + 7 = 9, so those values
                // show that each element was read at its own offset.
                Marshalling.ExtractArray(3, block, out samples);
                Assert.Equal(new[] { 0, 1, 2 }, samples.Select(s => s.id));
                Assert.Equal(1f, samples[2].weight);
                Assert.Equal(9, samples[2].flags);
            }
            finally
            {
                Marshal.FreeHGlobal(block);
            }
        }

        [Fact]
        public void HelpersRunTheirActionOnDispose()
        {
            int runs = 0;
            using (new ExecuteOnDispose(() => runs++)) { }
            using (Helpers.ProfileSample("sample")) { }
            Assert.Equal(1, runs);
            // An ExecuteOnDispose made without an action throws NullReferenceException on Dispose.
            Assert.Throws<NullReferenceException>(() => new ExecuteOnDispose().Dispose());
        }

        class Recorder : IDrawer
        {
            /// <summary>
            /// Records each line's endpoints and keeps only the color and duration of the latest
            /// call, so a test can count lines and check the default arguments.
            /// </summary>
            public readonly List<KeyValuePair<Vector3, Vector3>> lines = new List<KeyValuePair<Vector3, Vector3>>();
            public Color color;
            public float duration;

            public void DrawLine(Vector3 from, Vector3 to, Color color, float duration)
            {
                lines.Add(new KeyValuePair<Vector3, Vector3>(from, to));
                this.color = color;
                this.duration = duration;
            }
        }

        [Fact]
        public void DebugXDrawsThroughTheGivenDrawer()
        {
            Recorder drawer = new Recorder();
            // A box has 12 edges, each as long as one of its sizes: 2, 4 or 6. Without explicit
            // arguments, lines are white and last Time.fixedDeltaTime.
            drawer.DrawBounds(new Bounds(Vector3.zero, new Vector3(2, 4, 6)));
            Assert.Equal(12, drawer.lines.Count);
            Assert.All(drawer.lines, l => Assert.Contains((l.Key - l.Value).magnitude, new[] { 2f, 4f, 6f }));
            Assert.Equal(Color.white, drawer.color);
            Assert.Equal(Time.fixedDeltaTime, drawer.duration);

            Vector3[] square = { Vector3.zero, Vector3.right, Vector3.one, Vector3.up };
            drawer.lines.Clear();
            // DrawAllLines joins every pair of the four points: 4*3/2 = 6 lines.
            drawer.DrawAllLines(square, Color.red, 2f);
            Assert.Equal(6, drawer.lines.Count);
            Assert.Equal(2f, drawer.duration);
            drawer.lines.Clear();
            // DrawLines joins only consecutive points and does not close the loop: three lines for
            // four points.
            drawer.DrawLines(square, Color.red);
            Assert.Equal(3, drawer.lines.Count);
            drawer.lines.Clear();
            drawer.DrawMesh(square, new[] { 0, 1, 2, 0, 2, 3 });
            Assert.Equal(6, drawer.lines.Count);
            // Each triangle gives three edges, and the third edge of (0,1,2) runs from vertex 2
            // (one) back to vertex 0 (zero).
            Assert.Equal(new KeyValuePair<Vector3, Vector3>(Vector3.one, Vector3.zero), drawer.lines[2]);
            drawer.lines.Clear();
            drawer.DrawCross(Vector3.zero, 2f);
            Assert.All(drawer.lines, l => Assert.Equal(2f, (l.Key - l.Value).magnitude));
            drawer.lines.Clear();
            drawer.DrawLine(Vector3.zero, Vector3.one);
            Assert.Single(drawer.lines);
        }
    }
}
