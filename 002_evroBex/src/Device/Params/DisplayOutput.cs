/*
 * Display command payload: a parameter byte plus text of at most 16 characters.
 */
namespace evroBex.Device.Params
{
    public class DisplayOutput
    {
        public byte Parameter { get; set; }

        public char[] Data { get; set; }


        public DisplayOutput() {
            Parameter = 0xA0;
            Data = "".ToCharArray();
        }

        public DisplayOutput(byte parameter, char[] data)
        {
            string str = new string(data);
            int len = str.Length;
            // Longer text is cut to 16 characters: the first 14, then '~', then the last
            // character. For example, 20 characters 'ABCDEFGHIJKLMNOPQRST' become
            // 'ABCDEFGHIJKLMN~T'.
            if (len > 16)
            {
                string endPart = str.Substring(len - 1, 1);
                str = str.Remove(14);
                str = str + "~" + endPart;
                data = str.ToCharArray();
            }
            Parameter = parameter;
            Data = data;
        }


        public override string ToString() => string.Format("Parameter: {0}, Data: {1}", Parameter, new string(Data));

    }
}
