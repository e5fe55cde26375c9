/*
 * Binary persistence contract: a class id, saving, loading, and resolved references set by id.
 */
using System.IO;

namespace Kingdee.BOS.SQLDesigner
{
    public interface IPersists
    {
        int getClassId();
        void saveTo(BinaryWriter writer, PersistContext ctx);
        void loadFrom(BinaryReader reader, PersistContext ctx);
        void setReference(int refId, IPersists obj);
    }
}
