/*
 * Tests a fingerprint reader wrapped by CollectingReader, where Touch simulates a named finger and
 * returns the reader's result: user id, display text, hash and bitmap. Enrolment needs Register
 * and then three matching touches; the text counts down the touches still needed, and only the
 * third yields a hash. That hash can be loaded into a new reader with AddFingerToDB and removed
 * with DelFinger. A new reader knows no fingers, so identification depends only on what that
 * instance enrolled or was given.
 */
using System;
using Xunit;

namespace Security.Tests
{
    public class ZKtekoTests
    {
        private static readonly Guid Anna = Guid.NewGuid();

        /// <summary>
        /// Runs a full English-language enrolment and returns the hash. The texts Left 2 and Left 1
        /// come before the final result, which carries the employee id, a non-empty hash and a
        /// bitmap.
        /// </summary>
        private static string Enrol(CollectingReader reader, string finger)
        {
            reader.Reader.Register("Anna", Anna);
            Assert.Equal("Left 2", reader.Touch(finger).UserText);
            Assert.Equal("Left 1", reader.Touch(finger).UserText);
            var done = reader.Touch(finger);
            Assert.Equal(Anna, done.UserID);
            Assert.False(string.IsNullOrEmpty(done.Hash));
            Assert.NotNull(done.Bmp);
            return done.Hash;
        }

        [Fact]
        public void ThreeTouchesEnrolOneHashThatThenIdentifiesTheEmployee()
        {
            using (var reader = new CollectingReader())
            {
                // IsRus switches the prompt language. Registering again afterwards restarts the
                // count, which is why Enrol can still expect Left 2.
                reader.Reader.IsRus = true;
                reader.Reader.Register("Anna", Anna);
                Assert.Equal("Осталось 2", reader.Touch("anna right index").UserText);
                reader.Reader.IsRus = false;
                Enrol(reader, "anna right index");
                Assert.Equal(Anna, reader.Touch("anna right index").UserID);
            }
        }

        [Fact]
        public void StoredHashIdentifiesItsEmployeeUntilDeleted()
        {
            string hash;
            using (var reader = new CollectingReader())
                hash = Enrol(reader, "anna left thumb");

            using (var reader = new CollectingReader())
            {
                // A new reader does not know this finger, so it returns an empty id and the
                // not-found text.
                var unknown = reader.Touch("anna left thumb");
                Assert.Equal(Guid.Empty, unknown.UserID);
                Assert.Equal("Fingerprint not found", unknown.UserText);

                reader.Reader.AddFingerToDB("Anna", hash, Anna);
                Assert.Equal(Anna, reader.Touch("anna left thumb").UserID);

                // DelFinger, keyed by employee id, removes the match again.
                reader.Reader.DelFinger(Anna);
                Assert.Equal(Guid.Empty, reader.Touch("anna left thumb").UserID);
            }
        }

        [Fact]
        public void MismatchingTouchRestartsEnrolment()
        {
            using (var reader = new CollectingReader())
            {
                reader.Reader.Register("Anna", Anna);
                reader.Touch("anna right index");
                reader.Touch("anna right index");
                // A different finger on the third touch gives no id and no hash and restarts
                // enrolment. The next touch of that finger then counts as the first.
                var mismatch = reader.Touch("anna right ring");
                Assert.Equal(Guid.Empty, mismatch.UserID);
                Assert.Null(mismatch.Hash);
                Assert.Contains("started again", mismatch.UserText);
                Assert.Equal("Left 2", reader.Touch("anna right ring").UserText);
            }
        }
    }
}
