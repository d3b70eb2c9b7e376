/*
 * Serializable description of how to build one object. It holds a type name plus constructor
 * parameters given as nested descriptions, or a string Value passed to a static ParseMethod. That
 * method is looked up on ParseClass when set, or else on Type, and Instancing.CreateInstance reads
 * the tree recursively.
 */
using System;
using System.Collections.Generic;

namespace SYMERIO.VELTADOR.ApplicationBlocks.Core
{
    [Serializable]
    public class Instance
    {
        private string mType;
        private List<Instance> mParameters = new List<Instance>();
        private string mValue;
        private string mParseMethod;
        private string mParseClass;

        public string Type
        {
            get { return mType; }
            set { mType = value; }
        }

        public List<Instance> Parameters
        {
            get { return mParameters; }
            set { mParameters = value; }
        }

        public string Value
        {
            get { return mValue; }
            set { mValue = value; }
        }

        public string ParseMethod
        {
            get { return mParseMethod; }
            set { mParseMethod = value; }
        }

        public string ParseClass
        {
            get { return mParseClass; }
            set { mParseClass = value; }
        }
    }
}
