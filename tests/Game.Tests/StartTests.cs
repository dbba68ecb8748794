using System;
using System.IO;
using DB.Master;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The start (J01), as Play runs it: managers, title, login, master, home.
    /// </summary>
    public sealed class StartTests : IDisposable
    {
        readonly GameFixture fx = new GameFixture();

        public void Dispose()
        {
            fx.Dispose();
        }

        static void StartAndReachHome()
        {
            GameFixture.StartToHome();
        }

        [Fact]
        public void Start_LogsIn_DownloadsTheMaster_AndLandsHome_AndASecondStartSkipsTheDownload()
        {
            StartAndReachHome();
            Assert.NotEqual(0UL, Player.Instance.uid);
            Assert.True(GameMaster.Instance.IsOpen);
            Assert.Equal(GameMaster.SqliteRemoteFilePath, GameMaster.SqliteLocalFilePath);
            Assert.Equal(7, m_character.GetAll().Count);
            DateTime written = File.GetLastWriteTimeUtc(GameMaster.SqliteLocalFilePath);

            Host.Reset();
            StartAndReachHome();
            Assert.Equal(written, File.GetLastWriteTimeUtc(GameMaster.SqliteLocalFilePath));
            Assert.True(GameMaster.Instance.IsOpen);
        }
    }
}
