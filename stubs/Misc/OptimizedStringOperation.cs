// Stand-in for StringOperationUtil's OptimizedStringOperation: one shared string builder.
using System.Globalization;
using System.Text;

namespace StringOperationUtil
{
    public class OptimizedStringOperation
    {
        static readonly OptimizedStringOperation shared = new OptimizedStringOperation();
        readonly StringBuilder sb = new StringBuilder();

        // The shared builder, emptied for a new string.
        public static OptimizedStringOperation i
        {
            get
            {
                shared.sb.Length = 0;
                return shared;
            }
        }

        public static OptimizedStringOperation operator +(OptimizedStringOperation o, object value)
        {
            o.sb.Append(System.Convert.ToString(value, CultureInfo.InvariantCulture));
            return o;
        }

        public static implicit operator string(OptimizedStringOperation o)
        {
            return o.sb.ToString();
        }

        public override string ToString()
        {
            return sb.ToString();
        }
    }
}
