extern alias mcdb;
using System;
using System.IO;
using System.Threading;
using mcdb::NordaLio.MusicServer.Library.McDatabase;
// McDatabase carries the OleDb stand-in; the alias keeps it apart from System.Data's.
using OleDbConnection = mcdb::System.Data.OleDb.OleDbConnection;
using OleDbException = mcdb::System.Data.OleDb.OleDbException;
using Xunit;

public class McDatabaseTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own folder and database.
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), "mcdb-" + Guid.NewGuid().ToString("N"));
    readonly DataItemSet set = new DataItemSet();

    public McDatabaseTests()
    {
        Directory.CreateDirectory(dir);
        string mdb = Path.Combine(dir, "McServer.mdb");
        // The database is built from the schema script stored beside the setup assembly.
        SetupStub.Program.CreateDatabase(mdb, Path.Combine(Path.GetDirectoryName(typeof(SetupStub.Program).Assembly.Location), "DB", "McServer.sql"));
        set.Connection = new OleDbConnection("Provider=Microsoft.JET.OLEDB.4.0;data source=" + mdb);
    }

    public void Dispose() { Directory.Delete(dir, true); }

    int Add(ObjectClassID cls, string title, string artist, int duration)
    {
        // Update must be called on the same collection that AddItem was called on. The ObjectID is
        // read only after Update.
        DataItemCollection all = set.AllItems;
        DataItem item = all.AddItem();
        item[PropertyID.ObjectClassID] = (int)cls;
        item[PropertyID.Title1] = title;
        item[PropertyID.Artist1] = artist;
        item[PropertyID.Duration] = duration;
        all.Update();
        return item.ObjectID;
    }

    DataItem Item(int id) { return set.AllItems.GetItemFromObjectID(id); }

    int[] Ids(DataItemCollection c)
    {
        int[] ids = new int[c.Count];
        for (int i = 0; i < ids.Length; i++) ids[i] = c[i].ObjectID;
        return ids;
    }

    [Fact]
    public void ReadsTheObjectSetsByClass()
    {
        foreach (ObjectClassID c in new[] { ObjectClassID.Track, ObjectClassID.CDDisc, ObjectClassID.ImportDisc, ObjectClassID.NormalPlayList,
                                            ObjectClassID.SmartPlayList, ObjectClassID.Profile, ObjectClassID.Client })
            Add(c, c.ToString(), "A", 1);
        // Disc items count both CD and import discs, and playlist items count both normal and
        // smart playlists.
        Assert.Equal(7, set.AllItems.Count);
        Assert.Equal(1, set.AllTracks.Count);
        Assert.Equal(2, set.DiscItems.Count);
        Assert.Equal(1, set.CDDiscItems.Count);
        Assert.Equal(1, set.ImportDiscItems.Count);
        Assert.Equal(2, set.PlaylistItems.Count);
        Assert.Equal(1, set.ProfileItems.Count);
        Assert.Equal(1, set.ClientItems.Count);
    }

    [Fact]
    public void AddItemReadsBackItsNewObjectID()
    {
        int a = Add(ObjectClassID.Track, "One", "X", 10), b = Add(ObjectClassID.Track, "Two", "X", 20);
        Assert.True(b > a && a > 0);
        Assert.Equal("Two", Item(b)[PropertyID.Title1]);
    }

    [Fact]
    public void UpdateWritesChangedProperties()
    {
        int id = Add(ObjectClassID.Track, "Old", "A", 1);
        DataItemCollection all = set.AllItems;
        DataItem item = all.GetItemFromObjectID(id);
        item[PropertyID.Title1] = "New";
        item[PropertyID.PlayCount] = 3;
        all.Update();
        Assert.Equal("New", Item(id)[PropertyID.Title1]);
        Assert.Equal(3, Item(id)[PropertyID.PlayCount]);
    }

    [Fact]
    public void ContainmentsAreAddedMovedAndDeletedInOrder()
    {
        int disc = Add(ObjectClassID.ImportDisc, "D", "A", 0);
        int t1 = Add(ObjectClassID.Track, "1", "A", 1), t2 = Add(ObjectClassID.Track, "2", "A", 1), t3 = Add(ObjectClassID.Track, "3", "A", 1);
        DataItemCollection children = Item(disc).ChildItems;
        children.AddContainment(0, t1);
        children.AddContainment(1, t2);
        children.AddContainment(0, t3);
        children.Update();
        // The children are read again after each Update, so the checks see the stored order rather
        // than the in-memory order.
        children = Item(disc).ChildItems;
        Assert.Equal(new[] { t3, t1, t2 }, Ids(children));
        // Moving position 0 to 2 turns t3,t1,t2 into t1,t2,t3.
        children.MoveContainment(0, 2);
        children.Update();
        children = Item(disc).ChildItems;
        Assert.Equal(new[] { t1, t2, t3 }, Ids(children));
        children.DeleteContainment(1);
        children.Update();
        children = Item(disc).ChildItems;
        Assert.Equal(new[] { t1, t3 }, Ids(children));
        // Order is 1-based: after t2 is deleted, t1 is 1 and t3 is 2.
        Assert.Equal(2, children.GetContainmentOrder(t3));
        Assert.Equal(new[] { t3, t1 }, Ids(Item(disc).ChildItemsReverse));
    }

    [Fact]
    public void ContainmentsAddedAtTheFrontKeepTheirOrder()
    {
        int disc = Add(ObjectClassID.ImportDisc, "D", "A", 0);
        int t1 = Add(ObjectClassID.Track, "1", "A", 1), t2 = Add(ObjectClassID.Track, "2", "A", 1), t3 = Add(ObjectClassID.Track, "3", "A", 1);
        DataItemCollection children = Item(disc).ChildItems;
        children.AddContainment(0, t1);
        children.AddContainment(0, t2);
        children.AddContainment(0, t3);
        children.Update();
        // Three front inserts made before a single Update each land ahead of the previous one.
        Assert.Equal(new[] { t3, t2, t1 }, Ids(Item(disc).ChildItems));
    }

    [Fact]
    public void DeleteRemovesTheItemAndItsContainments()
    {
        int disc = Add(ObjectClassID.ImportDisc, "D", "A", 0), t = Add(ObjectClassID.Track, "T", "A", 1);
        DataItemCollection children = Item(disc).ChildItems;
        children.AddContainment(0, t);
        children.Update();
        DataItemCollection all = set.AllItems;
        all.DeleteItemFromObjectID(disc);
        all.Update();
        Assert.Null(Item(disc));
        // Once the disc is deleted, asking for its containment order throws.
        Assert.Throws<ArgumentException>(() => set.AllItems.GetContainmentOrder(disc, t));
    }

    [Fact]
    public void FiltersFollowJetRules()
    {
        Add(ObjectClassID.Track, "Hello World", "A", 1);
        Add(ObjectClassID.Track, "hello", "B", 1);
        Add(ObjectClassID.Track, "50% off", "C", 1);
        Add(ObjectClassID.Track, "500 off", "C", 1);
        DataItemCollection all = set.AllItems;
        Func<Filter, int> count = f => all.GetConditionalCollection(f, "").Count;
        // Like and Equal compare case-sensitively; the NoCase forms do not; LIKE wildcards in the value are literal.
        Assert.Equal(2, count(new Filter(PropertyID.Title1, FilterOp.Like, "llo")));
        Assert.Equal(1, count(new Filter(PropertyID.Title1, FilterOp.Like, "Hello")));
        Assert.Equal(1, count(new Filter(PropertyID.Title1, FilterOp.Equal, "hello")));
        Assert.Equal(0, count(new Filter(PropertyID.Title1, FilterOp.Equal, "HELLO")));
        Assert.Equal(1, count(new Filter(PropertyID.Title1, FilterOp.EqualNoCase, "HELLO")));
        // "0% O" matches "50% off" but not "500 off", because % is literal and the case is
        // ignored.
        Assert.Equal(1, count(new Filter(PropertyID.Title1, FilterOp.LikeNoCase, "0% O")));
        // This matches the other three of the four titles.
        Assert.Equal(3, count(new Filter(PropertyID.Title1, FilterOp.NotEqual, "hello")));
        // Dates: Equal covers the whole day of CreateDate.
        Assert.Equal(4, count(new Filter(PropertyID.CreateDate, FilterOp.Equal, DateTime.UtcNow)));
        Assert.Equal(0, count(new Filter(PropertyID.CreateDate, FilterOp.GreaterThan, DateTime.UtcNow)));
    }

    [Fact]
    public void DateNotEqualMatchesEveryOtherDay()
    {
        Add(ObjectClassID.Track, "a", "A", 1);
        Add(ObjectClassID.Track, "b", "B", 1);
        DataItemCollection all = set.AllItems;
        // A date three days back differs from today's items, so both match. Today never differs,
        // so none match.
        Assert.Equal(2, all.GetConditionalCollection(new Filter(PropertyID.CreateDate, FilterOp.NotEqual, DateTime.UtcNow.AddDays(-3)), "").Count);
        Assert.Equal(0, all.GetConditionalCollection(new Filter(PropertyID.CreateDate, FilterOp.NotEqual, DateTime.UtcNow), "").Count);
    }

    [Fact]
    public void SumOfPropertyAddsTheFilteredItems()
    {
        Add(ObjectClassID.Track, "a", "A", 100);
        Add(ObjectClassID.Track, "b", "A", 250);
        Add(ObjectClassID.ImportDisc, "d", "A", 1000);
        // Tracks give 100 + 250 = 350. All items add the disc's 1000, giving 1350 as a long. An
        // empty set sums to 0.
        Assert.Equal(350, set.AllTracks.GetSumOfProperty(PropertyID.Duration));
        Assert.Equal(1350L, set.AllItems.GetSumOfPropertyLong(PropertyID.Duration));
        Assert.Equal(0, set.ClientItems.GetSumOfProperty(PropertyID.Duration));
    }

    [Fact]
    public void GroupRenameRewritesEveryItemOfTheGroup()
    {
        Add(ObjectClassID.Track, "a", "Old", 10);
        Add(ObjectClassID.Track, "b", "old", 20);
        Add(ObjectClassID.Track, "c", "Other", 5);
        GroupCollection groups = set.AllArtists1;
        // "Old" and "old" make one group of 2 with a duration of 10 + 20 = 30, and "Other" is a
        // separate group.
        Assert.Equal(2, groups.Count);
        Assert.Equal(2, groups[0].ChildCount);
        Assert.Equal(30, groups[0].TotalDuration);
        groups[0].Name = "New";
        groups.Update();
        // Jet groups without case; the rename rewrites only the exact name the group showed.
        groups = set.AllArtists1;
        Assert.Equal(new[] { "New", "old", "Other" }, new[] { groups[0].Name, groups[1].Name, groups[2].Name });
    }

    [Fact]
    public void CollectionChildListTotalsTheChildrenThroughAView()
    {
        int disc = Add(ObjectClassID.ImportDisc, "D", "A", 0);
        DataItemCollection children = Item(disc).ChildItems;
        children.AddContainment(0, Add(ObjectClassID.Track, "1", "A", 10));
        children.AddContainment(1, Add(ObjectClassID.Track, "2", "A", 20));
        children.Update();
        CollectionChildList list = set.DiscItems.CollectionObjectList;
        Assert.Equal(1, list.Count);
        Assert.Equal(2, list.ChildCount[0]);
        // The disc's two children give 10 + 20 = 30.
        Assert.Equal(30L, list.TotalDuration[0]);
    }

    [Fact]
    public void ReadsAfterAHolderEndedWithoutReleasingTheDatabaseLock()
    {
        int id = Add(ObjectClassID.Track, "One", "A", 1);
        Thread holder = new Thread(() => DbReaderWriter.DbAccessMutex.WaitOne());
        holder.Start();
        holder.Join();
        Assert.Equal("One", Item(id)[PropertyID.Title1]);
        object title = null;
        // The catch turns a failed read into a null title. The thread is marked background so that
        // a hang cannot keep the process alive.
        Thread other = new Thread(() => { try { title = Item(id)[PropertyID.Title1]; } catch (Exception) { } }) { IsBackground = true };
        other.Start();
        // This only finishes if the read above released the lock.
        Assert.True(other.Join(10000)); // the lock was released again
        Assert.Equal("One", title);
    }

    [Fact]
    public void MissingDatabaseFileThrowsOleDbException()
    {
        string missing = Path.Combine(dir, "none.mdb");
        set.Connection = new OleDbConnection("Provider=Microsoft.JET.OLEDB.4.0;data source=" + missing);
        // The connection only fails once AllItems is read, and Jet does not create the missing
        // file.
        Assert.Throws<OleDbException>(() => set.AllItems);
        Assert.False(File.Exists(missing));
    }
}
