namespace SYMERIO.VELTADOR.Patterns
{
    public abstract class AbstractFactory<T> : AbstractBaseFactory, IFactory<T>
    {
        protected abstract T CreateInstance();

        public virtual T Create()
        {
            // if we are replaced we want to defer.
            if (mReplacementFactory != null)
                return mReplacementFactory.Create();
            else
                return CreateInstance();
        }

        private IFactory<T> mReplacementFactory= null;

        /// <summary>
        /// Replaces this concrete facotory with the passed factory.  Any class creation will be done in the supplied replacementFactory.
        /// </summary>
        /// <param name="replacementFactory"></param>
        public void Configure(IFactory<T> replacementFactory)
        {
            mReplacementFactory = replacementFactory;
        }
    }

    public abstract class AbstractFactory<T, TParameter> : AbstractBaseFactory, IFactory<T, TParameter>
    {
        protected abstract T CreateInstance(TParameter p);

        public virtual T Create(TParameter p)
        {
            // if we are replaced we want to defer.
            if (mReplacementFactory != null)
                return mReplacementFactory.Create(p);
            else
                return CreateInstance(p);
        }

        private IFactory<T, TParameter> mReplacementFactory = null;

        /// <summary>
        /// Replaces this concrete facotory with the passed factory.  Any class creation will be done in the supplied replacementFactory.
        /// </summary>
        /// <param name="replacementFactory"></param>
        public void Configure(IFactory<T, TParameter> replacementFactory)
        {
            mReplacementFactory = replacementFactory;
        }
    }

    public abstract class AbstractFactory<T, TParameter1, TParameter2> : AbstractBaseFactory, IFactory<T, TParameter1, TParameter2>
    {
        protected abstract T CreateInstance(TParameter1 p1, TParameter2 p2);

        public virtual T Create(TParameter1 p1, TParameter2 p2)
        {
            // if we are replaced we want to defer.
            if (mReplacementFactory != null)
                return mReplacementFactory.Create(p1, p2);
            else
                return CreateInstance(p1, p2);
        }

        private IFactory<T, TParameter1, TParameter2> mReplacementFactory = null;

        /// <summary>
        /// Replaces this concrete facotory with the passed factory.  Any class creation will be done in the supplied replacementFactory.
        /// </summary>
        /// <param name="replacementFactory"></param>
        public void Configure(IFactory<T, TParameter1, TParameter2> replacementFactory)
        {
            mReplacementFactory = replacementFactory;
        }
    }

    public abstract class AbstractFactory<T, TParameter1, TParameter2, TParameter3> : AbstractBaseFactory, IFactory<T, TParameter1, TParameter2, TParameter3>
    {
        protected abstract T CreateInstance(TParameter1 p1, TParameter2 p2, TParameter3 p3);

        public virtual T Create(TParameter1 p1, TParameter2 p2, TParameter3 p3)
        {
            // if we are replaced we want to defer.
            if (mReplacementFactory != null)
                return mReplacementFactory.Create(p1, p2, p3);

            return CreateInstance(p1, p2, p3);
        }

        private IFactory<T, TParameter1, TParameter2, TParameter3> mReplacementFactory= null;

        /// <summary>
        /// Replaces this concrete facotory with the passed factory.  Any class creation will be done in the supplied replacementFactory.
        /// </summary>
        /// <param name="replacementFactory"></param>
        public void Configure(IFactory<T, TParameter1, TParameter2, TParameter3> replacementFactory)
        {
            mReplacementFactory = replacementFactory;
        }
    }
}
