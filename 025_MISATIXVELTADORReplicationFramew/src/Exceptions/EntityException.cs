/*
 * Exceptions whose message lists the public property values of one or two entities, under a title
 * built from the exception type name and the entity type names. EntityExceptionHelper builds the
 * title and then appends each non-indexed property as Name = "value". The generic exception
 * classes build this text at construction and return it from Message instead of a base message.
 */
using System;
using System.Text;

namespace MISATIX.VELTADOR.ReplicationFramework.Exceptions
{
	internal class EntityExceptionHelper
	{
		public static string GenerateTitle<TEntity>(Type mainType)
		{
			// Generic arity suffixes are cut at the backtick, so List`1 becomes List. For example,
			// NotExistingScopeException with TEntity int gives NotExistingScopeException<Int32>.
			return string.Format("{0}<{1}>", mainType.Name.Split(new[] {'`'})[0], typeof (TEntity).Name.Split(new[] {'`'})[0]);
		}
		public static string GenerateTitle<TEntity1, TEntity2>(Type mainType)
		{
			return string.Format("{0}<{1}, {2}>", mainType.Name.Split(new[] { '`' })[0], typeof(TEntity1).Name.Split(new[] { '`' })[0], typeof(TEntity2).Name.Split(new[] { '`' })[0]);
		}
		public static string GenerateMessage<TEntity>(Type mainType, TEntity entity)
		{
			return GenerateMessage(GenerateTitle<TEntity>(mainType), entity);
		}

		public static string GenerateMessage<TEntity>(string title, TEntity entity)
		{
			var builder = new StringBuilder(title);
			var first = true;
			DumpEntity(builder, ref first, entity);
			return builder.ToString();
		}
		public static string GenerateMessage<TEntity1, TEntity2>(Type mainType, TEntity1 entity1, TEntity2 entity2)
		{
			return GenerateMessage(GenerateTitle<TEntity1, TEntity2>(mainType), entity1, entity2);
		}

		public static string GenerateMessage<TEntity1, TEntity2>(string title, TEntity1 entity1, TEntity2 entity2)
		{
			var builder = new StringBuilder(title);
			var first = true;
			DumpEntity(builder, ref first, entity1);
			DumpEntity(builder, ref first, entity2);
			return builder.ToString();
		}
		
		/// <summary>
		/// The shared ref flag gives ': ' only to the first property overall and ', ' to every
		/// later one, even across two entities. The entity must be non-null, since its runtime type
		/// is read.
		/// </summary>
		private static void DumpEntity<TEntity>(StringBuilder sb, ref bool bfirst, TEntity entity)
		{
            foreach (var prop in entity.GetType().GetProperties())
            {
                if (prop.GetIndexParameters().Length == 0)
                {
                    object propValue = "{...}";
                    sb.Append(bfirst ? ": " : ", ");
                    bfirst = false;
                    propValue = prop.GetGetMethod().Invoke(entity, null);
                    sb.AppendFormat("{0} = \"{1}\"", prop.Name, propValue);
                }
            }
		}
	}

	public class EntityException<TEntity> : ApplicationException
	{
		private readonly string mMessage;

		public EntityException(TEntity entity)
		{
			// GetType() is the runtime type, so a subclass appears in the title under its own
			// name.
			mMessage = EntityExceptionHelper.GenerateMessage(GetType(), entity);
		}

		public EntityException(TEntity entity, Exception innerException)
			: base(null, innerException)
		{
			mMessage = EntityExceptionHelper.GenerateMessage(GetType(), entity);
		}

		public override string Message
		{
			get { return mMessage; }
		}
	}
	public class EntityException<TEntity1, TEntity2> : ApplicationException
	{
		private readonly string mMessage;

		public EntityException(TEntity1 entity1, TEntity2 entity2)
		{
			mMessage = EntityExceptionHelper.GenerateMessage(GetType(), entity1, entity2);
		}

		public EntityException(TEntity1 entity1, TEntity2 entity2, Exception innerException)
			: base(null, innerException)
		{
			mMessage = EntityExceptionHelper.GenerateMessage(GetType(), entity1, entity2);
		}

		public override string Message
		{
			get { return mMessage; }
		}
	}
}
