/*
 * Decodes server-style rank JSON with an unknown nested field, then checks the decoded values, the
 * defaults for missing keys, and that re-parsing the encoded text gives the same text.
 */
using Vellatix.Duels;
using Vellatix.Json;
using Xunit;

public class JsonTests
{
	[Fact]
	public void RankDecodesServerJsonWithDefaults()
	{
		var json = Hash.FromString("{\"pid\":\"p7\",\"name\":\"Ann\",\"i\":2,\"winsMask\":11,\"extra\":{\"a\":[1,2.5,null]}}");

		var rank = json.CreateDecoding<Rank>();

		Assert.False(rank.isEmpty);
		Assert.Equal("p7", rank.id);
		Assert.Equal("Ann", rank.name);
		Assert.Equal(2, rank.index);
		Assert.Equal(3, rank.wins);
		Assert.Equal("XX", rank.country);
		Assert.Equal(string.Empty, rank.facebookId);
		Assert.Equal(json.ToString(), Hash.FromString(json.ToString()).ToString());
	}
}
