/*
 * Tests two Utils helpers: the checksum of a whole temporary file's contents, and extracting a
 * file name's extension.
 */
using System.IO;
using MediaTagModel;
using Xunit;

namespace MediaTagModel.Tests
{
    public class UtilsTests
    {
        [Fact]
        public void GetFileCheckSum_GivesUppercaseSha256OfTheWholeFile()
        {
            string path = Path.GetTempFileName();
            try
            {
                // WriteAllText writes UTF-8 without a byte order mark, so the file holds exactly
                // the three ASCII bytes the expected digest covers.
                File.WriteAllText(path, "abc");
                Assert.Equal("BA7816BF8F01CFEA414140DE5DAE2223B00361A396177A9CB410FF61F20015AD", Utils.GetFileCheckSum(path));
            }
            finally
            {
                // Runs even when the assertion fails, so no temporary file is left behind.
                File.Delete(path);
            }
        }

        [Fact]
        public void GetFileExtension_KeepsTheDotAndIsEmptyWithoutOne()
        {
            Assert.Equal(".mp4", Utils.GetFileExtension("clip.mp4"));
            Assert.Equal(string.Empty, Utils.GetFileExtension("clip"));
        }
    }
}
