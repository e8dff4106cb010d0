/*
 * Adapts a System.Web.UI.LosFormatter to LosFormatterBase by forwarding every call unchanged to
 * the instance given at construction. Code written against the abstract base can therefore use the
 * real formatter or a substitute.
 */
namespace Lorsavik.Web.Flow
{
    using System.IO;

    public class LosFormatterWrapper : LosFormatterBase
    {
        public LosFormatterWrapper(System.Web.UI.LosFormatter formatter)
        {
            this.formatter = formatter;
        }

        /// <summary>
        /// Assigned only in the constructor; a null argument surfaces as an exception on the first
        /// forwarded call.
        /// </summary>
        private System.Web.UI.LosFormatter formatter;

        public override object Deserialize(Stream stream)
        {
            return formatter.Deserialize(stream);
        }

        public override object Deserialize(string input)
        {
            return formatter.Deserialize(input);
        }

        public override object Deserialize(TextReader input)
        {
            return formatter.Deserialize(input);
        }

        public override void Serialize(Stream stream, object value)
        {
            formatter.Serialize(stream, value);
        }

        public override void Serialize(TextWriter output, object value)
        {
            formatter.Serialize(output, value);
        }
    }
}
