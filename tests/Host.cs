using EPControl;
using EPCOMM;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EPCOMM.Tests
{
	/// <summary>
	/// Creates Comm32 as the host does and performs its methods as the host's actions do.
	/// </summary>
	static class Host
	{
		public static Comm32 Create()
		{
			Comm32 c = new Comm32();
			c.StaticTypeName = "Comm32";
			c.StaticDescription = "Serial port";
			return c;
		}
	}

	public class BuildTests
	{
		[Fact]
		public void CreatedAsTheHostDoes()
		{
			Comm32 c = Host.Create();
			Assert.Equal(29, c.Count);
			Assert.Equal("Port", c.GetPropertyName(8));
			Assert.Equal(6, c.getMethodCount());
			Assert.Equal("WaitForCall", c.getMethod(5).MethodName);
		}
	}
}
