/*
 * Declares a LosFormatter's serialize and deserialize operations as abstract members, so callers
 * can depend on a replaceable formatter.
 */
namespace Lorsavik.Web.Flow
{
    using System.IO;

    public abstract class LosFormatterBase
    {
        public abstract object Deserialize(Stream stream);
        public abstract object Deserialize(string input);
        public abstract object Deserialize(TextReader input);
        public abstract void Serialize(Stream stream, object value);
        public abstract void Serialize(TextWriter output, object value);
    }
}
