/*
 * These tests cover support utilities: collections that raise events on add and remove, a
 * multimap, enum descriptions taken from attributes or names, and command-line matching. Matching
 * skips the first argument as the program path and accepts only whole-argument matches.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Calsaria.Support;
using Calsaria.Support.Collections;
using Calsaria.Support.ComponentModel;
using Calsaria.Support.Extensions;
using Calsaria.Support.IO;
using Xunit;

namespace lordaNor.Tests.Support
{
    public class CollectionsTests
    {
        [Fact]
        public void ListReportsEachAddedAndRemovedItem()
        {
            var list = new ListWithEvents<int>();
            var added = new List<int>();
            var removed = new List<int>();
            list.NodeAdded += (l, e) => added.Add(e.Value);
            list.NodeRemoved += (l, e) => removed.Add(e.Value);

            // AddRange reports each item on its own, and Clear reports every remaining item; the
            // asserted order shows Clear reports 3 before 1.
            list.Add(1);
            list.AddRange(new[] { 2, 3 });
            list.Remove(2);
            list.Clear();

            Assert.Equal(new[] { 1, 2, 3 }, added);
            Assert.Equal(new[] { 2, 3, 1 }, removed);
        }

        [Fact]
        public void LinkedListReportsNodes()
        {
            var list = new LinkedListWithEvents<string>();
            var events = new List<string>();
            list.NodeAdded += (l, e) => events.Add("+" + e.Node.Value);
            list.NodeRemoved += (l, e) => events.Add("-" + e.Node.Value);

            var a = list.AddLast("a");
            // AddBefore puts "b" at the front, so RemoveFirst removes "b"; removing a value that
            // is absent returns false and raises no event.
            list.AddBefore(a, "b");
            list.RemoveFirst();
            Assert.False(list.Remove("x"));

            Assert.Equal(new[] { "+a", "+b", "-b" }, events);
            Assert.Equal(new[] { "a" }, list);
        }

        [Fact]
        public void MultimapCollectsValuesPerKey()
        {
            var map = new Multimap<string, int>();
            map.Add("a", 1);
            map.Add("b", 2);
            map.Add("a", 3);

            // Count counts keys, not values: three adds under two keys give 2.
            Assert.Equal(2, map.Count);
            Assert.Equal(new[] { 1, 3 }, map["a"]);
        }
    }

    public class EnumDescriptionTests
    {
        private enum Plain { NoAttribute }

        [Fact]
        public void DescriptionComesFromAttributeOrName()
        {
            // The description comes from the enum member's attribute when present, otherwise from
            // its name; the type converter for DeviceId yields the description as well.
            Assert.Equal("ZEROTRONIC Type 1", DeviceId.Zerotronic1.Description());
            Assert.Equal("NoAttribute", Plain.NoAttribute.Description());
            Assert.Equal("BlueCLINO", TypeDescriptor.GetConverter(typeof(DeviceId)).ConvertToString(DeviceId.BlueClino));
        }
    }

    public class CommandLineArgumentTests
    {
        private class Switch : CommandLineArgument
        {
            public Switch(string pattern, params string[] args) : base("usage", "description", pattern, args) { }
            /// <summary>
            /// Exposes the protected match list so the test can read capture groups.
            /// </summary>
            public List<System.Text.RegularExpressions.Match> Matches => _matches;
        }

        [Fact]
        public void MatchesWholeArgumentsAfterProgramPath()
        {
            // The first argument, "-p=skip.dyp", counts as the program path and is skipped.
            // "-vsdb=a-p=b" contains a match but is not one as a whole, so only "-project=..."
            // matches, and group 3 holds its value.
            var project = new Switch(@"(-p(roject)?)=(.*)", "-p=skip.dyp", "-vsdb=a-p=b", "-project=C:\\a.dyp");
            Assert.True(project.HasMatches);
            Assert.Single(project.Matches);
            Assert.Equal("C:\\a.dyp", project.Matches[0].Groups[3].Value);

            // "-vsdb=my-house.vsdb" contains "-h" but does not match as a whole argument, so the
            // switch has no matches; "-?" does match.
            Assert.False(new Switch(@"[-][h?]", "prog", "-vsdb=my-house.vsdb").HasMatches);
            Assert.True(new Switch(@"[-][h?]", "prog", "-?").HasMatches);
        }
    }
}
