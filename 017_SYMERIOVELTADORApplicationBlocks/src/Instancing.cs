/*
 * Creates objects by reflection from type names, calling either a constructor chosen by exact
 * parameter types or a static method that takes one string. The Instance overload walks a
 * description tree, building each constructor argument first through itself. It then hands the
 * collected types and values to the typed-constructor overload. Every result is checked against T,
 * and a TypeLoadException reports a missing member or a mismatch.
 */
using System;
using System.Collections.Generic;

namespace SYMERIO.VELTADOR.ApplicationBlocks.Core
{
    public class Instancing
    {
        public static T CreateInstance<T>( Instance instance )
        {
            // A non-empty ParseMethod wins over Parameters, which are then ignored.
            if( instance.ParseMethod != null && instance.ParseMethod.Length > 0 )
            {
                return CreateInstance<T>( instance.ParseClass != null ? instance.ParseClass : instance.Type, instance.ParseMethod, instance.Value );
            }

            List<Type> paramTypes = new List<Type>();
            List<object> paramValues = new List<object>();

            foreach( Instance param in instance.Parameters )
            {
                // The declared parameter type, not the runtime type of the built value, selects
                // the constructor, so a parameter declared as an interface can receive an
                // implementation.
                paramTypes.Add( Type.GetType( param.Type, true ) );
                paramValues.Add( CreateInstance<object>( param ) );
            }

            return CreateInstance<T>( instance.Type, paramTypes.ToArray(), paramValues.ToArray() );
        }

        public static T CreateInstance<T>( string type, params object[] args )
        {
            List<Type> paramTypes = new List<Type>( args.Length );

            // The constructor is chosen from each argument's runtime type, so every argument must
            // be non-null and the constructor must declare exactly those types.
            foreach( object o in args )
            {
                paramTypes.Add( o.GetType() );
            }

            return CreateInstance<T>( type, paramTypes.ToArray(), args );
        }

        public static T CreateInstance<T>( string type, Type[] argTypes, object[] args )
        {
            int paramCount = argTypes == null ? 0 : argTypes.Length;
            int argCount = args == null ? 0 : args.Length;

            if( paramCount != argCount )
            {
                throw new ArgumentException( "Arguments argTypes and args differ in length." );
            }

            // Type.GetType with true throws when the name cannot be resolved; the binding flags
            // let non-public instance constructors be found too.
            System.Reflection.ConstructorInfo constructorInfo = Type.GetType( type, true ).GetConstructor( System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, argTypes, null );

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
                return (T)o;
            }

            throw new TypeLoadException( string.Format( "Instance is not of expected type <{0},{1}>", typeof(T).ToString(), type ) );
        }

        public static T CreateInstance<T>( string type, string parseMethod, string value )
        {
            object o;

            Type typeInfo = Type.GetType( type, true );
            Type[] types = new Type[] { typeof( string ) };

            System.Reflection.MethodInfo methodInfo = typeInfo.GetMethod( parseMethod, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, types, null );

            if( methodInfo == null )
            {
                throw new TypeLoadException( string.Format( "Cannot find appropriate static method <{0}> for type <{1}>", parseMethod, type ) );
            }

            o = methodInfo.Invoke( null, new object[] { value } );

            // A null result is accepted only when T is a reference type or Nullable<>. E.g. Type
            // System.Int32, ParseMethod Parse and Value "42" yield a boxed 42, which passes for T
            // object or int.
            if( o == null && !typeof(T).IsClass && Nullable.GetUnderlyingType( typeof(T) ) == null )
            {
                throw new TypeLoadException( string.Format( "Instance is not nullable <{0}>", typeof(T).ToString(), type ) );
            }
            else if( o != null && !(o is T) )
            {
                throw new TypeLoadException( string.Format( "Instance is not of expected type <{0},{1}>", typeof( T ).ToString(), type ) );
            }

            return (T)o;
        }

    }
}
