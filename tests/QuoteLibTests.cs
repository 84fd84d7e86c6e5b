/*
 * Exercises QuoteDB and Quote directly: the XML round trip, rejection of broken or missing files,
 * the order in which RandomSelect hands out quotes, the slot use of add, modify and delete,
 * distinct counts, and merging. Several checks compare databases through All, which gathers the
 * contents by drawing quotes at random instead of listing them. Those checks therefore depend on
 * RandomSelect covering every quote within its draws. Each written file goes to a fresh temp path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using QuoteLib;
using Xunit;

namespace Tests {
    public class QuoteLibTests {
        // The sample file that ships with the screensaver: 6 quotes, 3 sets, 5 authors.
        public static readonly string Sample = Path.Combine(Ui.Dir, "QuotesScreensaver.xml");

        /// <summary>
        /// A new GUID name on each call keeps repeated or parallel runs from writing over each
        /// other's files.
        /// </summary>
        static string TempFile() {
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
        }

        static List<string> All(QuoteDB db) {
            List<string> texts = new List<string>();
            // Three rounds of draws cover every quote when RandomSelect shows each quote once per
            // round, which the round test below checks. Duplicates are dropped and the list is
            // sorted, so two databases compare equal when they hold the same set|quote|author
            // triples in any order.
            for (int i = 0; i < db.GetNoOfQuotes() * 3; i++) {
                Quote q = db.RandomSelect();
                if (!texts.Contains(q.GetSet() + "|" + q.GetQuote() + "|" + q.GetAuthor()))
                    texts.Add(q.GetSet() + "|" + q.GetQuote() + "|" + q.GetAuthor());
            }
            texts.Sort();
            return texts;
        }

        [Fact]
        public void SavedFileLoadsBackWithTheSameQuotes() {
            QuoteDB db = QuoteDB.LoadXml(Sample);
            // The added text mixes XML markup characters with non-ASCII letters, so the round trip
            // checks both escaping and encoding.
            db.AddQuote("Added", "Someone", "A quote with <markup> & more, caf\u00e9 \u201cquoted\u201d");
            string file = TempFile();
            db.SaveXml(file);

            QuoteDB loaded = QuoteDB.LoadXml(file);
            Assert.Equal(7, loaded.GetNoOfQuotes());
            Assert.Equal(All(db), All(loaded));
            Assert.Contains("Added|A quote with <markup> & more, caf\u00e9 \u201cquoted\u201d|Someone", All(loaded));
        }

        [Fact]
        public void BrokenOrMissingFilesDoNotLoad() {
            string file = TempFile();
            // ArraySize says 2 but only one Quote follows, and the test expects both LoadXml and
            // MergeFile to throw on that mismatch.
            File.WriteAllText(file, "<QuoteDB><ArraySize>2</ArraySize><Quote><Set>s</Set><Text>t</Text><Author>a</Author></Quote></QuoteDB>");
            Assert.ThrowsAny<Exception>(() => QuoteDB.LoadXml(file));
            Assert.ThrowsAny<Exception>(() => QuoteDB.LoadXml(file + ".missing"));
            Assert.ThrowsAny<Exception>(() => new QuoteDB(2).MergeFile(file));
        }

        [Fact]
        public void RandomSelectShowsEveryQuoteOnceBeforeRepeatsAndNeverTheSameTwice() {
            QuoteDB db = QuoteDB.LoadXml(Sample);
            Quote previous = null;
            for (int round = 0; round < 5; round++) {
                HashSet<Quote> seen = new HashSet<Quote>();
                // Six draws make one round, the sample's quote count, so each round must show all
                // six quotes without a repeat. previous carries across rounds, so the last quote
                // of one round must also differ from the first of the next.
                for (int i = 0; i < 6; i++) {
                    Quote q = db.RandomSelect();
                    Assert.NotSame(previous, q);
                    Assert.True(seen.Add(q), "a quote came again before all were shown");
                    previous = q;
                }
            }
        }

        [Fact]
        public void RandomSelectOnAnEmptyOrSingleQuoteCollection() {
            QuoteDB db = new QuoteDB(10);
            // An empty database yields null. With a single quote, no other quote is available, so
            // that same quote is returned each time.
            Assert.Null(db.RandomSelect());
            Quote only = db.AddQuote("s", "a", "q");
            Assert.Same(only, db.RandomSelect());
            Assert.Same(only, db.RandomSelect());
        }

        [Fact]
        public void RandomSelectAfterDeletingDownToOneAndAddingAgainReturns() {
            QuoteDB db = new QuoteDB(10);
            db.AddQuote("s1", "a1", "q1");
            db.AddQuote("s2", "a2", "q2");
            db.RandomSelect();
            db.DeleteQuote();
            Quote left = db.RandomSelect();
            Quote added = db.AddQuote("s3", "a3", "q3");
            Quote next = null;
            // RandomSelect runs on a background thread with a five-second join, so a call that
            // never returns fails this test instead of hanging the whole run.
            System.Threading.Thread t = new System.Threading.Thread(() => next = db.RandomSelect());
            t.IsBackground = true;
            t.Start();
            Assert.True(t.Join(5000), "RandomSelect did not return");
            Assert.Same(added, next);
            Assert.NotSame(left, next);
        }

        [Fact]
        public void AddModifyAndDeleteActOnTheirSlots() {
            QuoteDB db = new QuoteDB(3);
            db.AddQuote("s1", "a1", "q1");
            db.AddQuote("s2", "a2", "q2");
            Quote current = db.RandomSelect();
            // ModifyQuote changes the quote that RandomSelect last returned, in place, so the same
            // object comes back with the new fields.
            Quote modified = db.ModifyQuote("s9", "a9", "q9");
            Assert.Same(current, modified);
            Assert.Equal("s9|a9|q9", modified.GetSet() + "|" + modified.GetAuthor() + "|" + modified.GetQuote());

            db.DeleteQuote();
            Assert.Equal(1, db.GetNoOfQuotes());
            Assert.NotSame(modified, db.RandomSelect());
            // The freed slot is reused, and a full collection refuses another quote.
            db.AddQuote("s3", "a3", "q3");
            db.AddQuote("s4", "a4", "q4");
            Assert.Equal(3, db.GetNoOfQuotes());
            Assert.ThrowsAny<Exception>(() => db.AddQuote("s5", "a5", "q5"));
        }

        [Fact]
        public void CountsAreOfDistinctValues() {
            QuoteDB db = QuoteDB.LoadXml(Sample);
            Assert.Equal(6, db.GetNoOfQuotes());
            Assert.Equal(3, db.GetNoOfSets());
            Assert.Equal(5, db.GetNoOfAuthors());
            QuoteDB empty = new QuoteDB(5);
            Assert.Equal(0, empty.GetNoOfSets() + empty.GetNoOfAuthors());
        }

        [Fact]
        public void MergeFileHoldsTheFilesQuotesAndTheCurrentOnes() {
            QuoteDB db = new QuoteDB(4);
            db.AddQuote("Mine", "Me", "My own quote");
            QuoteDB merged = db.MergeFile(Sample);
            Assert.Equal(7, merged.GetNoOfQuotes());
            // There are four sets: the sample's three plus Mine. MergeFile returns a new database
            // and leaves db with its one quote.
            Assert.Equal(4, merged.GetNoOfSets());
            Assert.Contains("Mine|My own quote|Me", All(merged));
            Assert.Equal(1, db.GetNoOfQuotes());
        }
    }
}
