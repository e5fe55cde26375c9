using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Kingdee.BOS.SQLDesigner
{
    /// <summary>
    /// Reads or writes one saved diagram. An object is written in place by saveObject, or by
    /// reference: saveReference writes an id for it, and writeReferencedObjects then writes each
    /// referred object once, in the order of the ids. Loading reads the same order back and hands
    /// every reference to its owner through setReference.
    /// </summary>
    public class PersistContext
    {
        /// <summary>
        /// The signature at the start of every saved diagram.
        /// </summary>
        private const string header = "KDERDESIGNER";

        public BinaryWriter writer;
        public BinaryReader reader;
        private IPersistObjFactory factory;

        //保存时：引用对象及其ID，按ID排序
        private Dictionary<IPersists, int> savedIds = new Dictionary<IPersists, int>();
        private List<IPersists> savedObjs = new List<IPersists>();

        //读取时：对象的个数，读出的对象，以及引用（拥有者，引用ID，对象ID）
        private int loadedCount;
        private List<IPersists> loadedObjs = new List<IPersists>();
        private List<Tuple<IPersists, int, int>> references = new List<Tuple<IPersists, int, int>>();

        /// <summary>
        /// The stream is left open.
        /// </summary>
        public PersistContext(Stream stream, IPersistObjFactory factory)
        {
            this.factory = factory;
            writer = new BinaryWriter(stream, Encoding.UTF8, true);
            reader = new BinaryReader(stream, Encoding.UTF8, true);
        }

        public void writeHeader()
        {
            writer.Write(Encoding.ASCII.GetBytes(header));
        }

        /// <summary>
        /// Throws when the stream does not start with the signature.
        /// </summary>
        public void readHeader()
        {
            if (Encoding.ASCII.GetString(reader.ReadBytes(header.Length)) != header)
                throw new InvalidDataException("The stream is not a saved diagram.");
        }

        public void saveObject(IPersists obj)
        {
            writer.Write(obj.getClassId());
            obj.saveTo(writer, this);
        }

        public IPersists loadObject()
        {
            IPersists obj = factory.createObj(reader.ReadInt32());
            obj.loadFrom(reader, this);
            return obj;
        }

        /// <summary>
        /// Writes refId and the id of obj; obj gets the next id the first time it is referred to.
        /// </summary>
        public void saveReference(IPersists owner, IPersists obj, int refId)
        {
            int id;
            if (!savedIds.TryGetValue(obj, out id))
            {
                id = savedObjs.Count;
                savedIds.Add(obj, id);
                savedObjs.Add(obj);
            }
            writer.Write(refId);
            writer.Write(id);
        }

        /// <summary>
        /// Writes every referred object once, including those that the objects written here refer
        /// to in turn.
        /// </summary>
        public void writeReferencedObjects()
        {
            for (int i = 0; i < savedObjs.Count; i++)
                saveObject(savedObjs[i]);
        }

        public void loadReference(IPersists owner)
        {
            int refId = reader.ReadInt32();
            int id = reader.ReadInt32();
            references.Add(Tuple.Create(owner, refId, id));
            loadedCount = Math.Max(loadedCount, id + 1);
        }

        /// <summary>
        /// Reads what writeReferencedObjects wrote: the objects come in the order of their ids, and
        /// each may refer to further ones.
        /// </summary>
        public void loadRemainingObjects()
        {
            while (loadedObjs.Count < loadedCount)
                loadedObjs.Add(loadObject());
        }

        /// <summary>
        /// Hands each reference to its owner, in the order they were read.
        /// </summary>
        public void setReferences()
        {
            foreach (Tuple<IPersists, int, int> reference in references)
                reference.Item1.setReference(reference.Item2, loadedObjs[reference.Item3]);
        }
    }
}
