/*
 * Loads a type by name and constructs it with the given arguments, matching a public constructor
 * by each argument's runtime type, then checks that the result is a T.
 */
using System;

namespace SYMERIO.VELTADOR.ApplicationBlocks.Core
{
    public static class Plugin
    {
        public static T LoadPlugin<T>( string type, params object[] args )
        {
            System.Type implType = System.Type.GetType( type, true );

            System.Type[] argTypes = new Type[args.Length];
            for( int i = 0; i < argTypes.Length; i++ )
            {
                argTypes[i] = args[i].GetType();
            }

            // This GetConstructor overload only sees public instance constructors, unlike
            // Instancing, and every argument must be non-null for the GetType call above.
            System.Reflection.ConstructorInfo constructorInfo = implType.GetConstructor( argTypes );

            if( constructorInfo == null )
            {
                throw new TypeLoadException( string.Format( "Cannot find appropriate constructor for type <{0}>", type ) );
            }

            object o = constructorInfo.Invoke( args );

            if( o == null )
            {
                throw new TypeLoadException( string.Format( "Unable to instance object for type <{0}>", type ) );
            }
            else if( o is T )
            {
                return ( T )o;
            }

            throw new TypeLoadException( string.Format( "Instance is not of expected type <{0},{1}>", typeof( T ).ToString(), type ) );
        }
    }
}
