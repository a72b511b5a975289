/*
 * Creates ReadOnlyWebUserInfo or the base UserInfo by stored type name for the shared converter
 * base; other names throw JsonSerializationException.
 */
using System;
using Contracts.Serialization;
using Newtonsoft.Json;


namespace Contracts.Data.Converters
{
	public class UserInfoJsonConverter : JsonConverterBase<UserInfo>
	{
		protected override UserInfo GetInstance(String type_name)
		{
			switch (type_name)
			{
				case "ReadOnlyWebUserInfo":
					return new ReadOnlyWebUserInfo();
				case "UserInfo":
					return new UserInfo();
				default:
					throw new JsonSerializationException("Unknown UserInfo type '" + type_name + "'");
			}
		}
	}
}
