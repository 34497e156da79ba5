namespace KNmPepmsBD.Tests
{
    using System;
    using System.ServiceModel;
    using KNmPepmsBD;
    using Xunit;

    public class KNmPepmsTests : IDisposable
    {
        private const int Port = 8741;
        private ServiceHost host = AppServer.AppServer.Open(Port);
        private readonly KNmPepms server = new KNmPepms();

        private IKNmPepms Client { get { return server; } }

        private IKNmPepms LoggedIn()
        {
            Client.Set_Appserver("localhost", Port.ToString());
            object data;
            string error;
            Assert.Equal(0, Client.ProgramLogin(new object[] { "ana", "secreto" }, out data, out error));
            return Client;
        }

        public void Dispose()
        {
            host.Abort();
        }

        [Fact]
        public void ProgramLogin_ReturnsTheServersAnswer()
        {
            Client.Set_Appserver("localhost", Port.ToString());
            object data;
            string error;

            Assert.Equal(0, Client.ProgramLogin(new object[] { "ana", "secreto" }, out data, out error));
            Assert.Equal(new object[] { "ana" }, data);
            Assert.Equal("", error);

            Assert.Equal(1, Client.ProgramLogin(new object[] { "", "secreto" }, out data, out error));
            Assert.Equal("The user is missing", error);
        }

        [Fact]
        public void ProgramLogin_WithTheServerGone_ReturnsZeroWithTheFailure()
        {
            LoggedIn();
            host.Abort();
            object data;
            string error;

            Assert.Equal(0, Client.ProgramLogin(new object[] { "ana", "secreto" }, out data, out error));
            Assert.Equal(0, data);
            Assert.NotEmpty(error);
        }
    }
}
