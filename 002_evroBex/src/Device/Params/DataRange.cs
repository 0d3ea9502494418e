/*
 * Offset and length pair marking a span to read or write. Both are signed ints stored as given, so
 * negative values pass through.
 */
namespace evroBex.Device.Params
{
    public class DataRange
    {

        /// <summary>
        /// Start Location.
        /// </summary>
        public int Offset { get; set; }

        /// <summary>
        /// Read/Write Length.
        /// </summary>
        public int Length { get; set; }


        /// <summary>
        /// The parameterless form yields an empty range at offset 0.
        /// </summary>
        public DataRange()
        {
            Offset = 0;
            Length = 0;
        }

        public DataRange(int offset, int length)
        {
            Offset = offset;
            Length = length;
        }

        public override string ToString() => string.Format("Offset: {0}, Length: {1}", Offset, Length);

    }
}
