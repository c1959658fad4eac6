using Obveza;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class FrameworkTests
    {
        [Fact]
        public void StartupEventsFireAtAwakeAndStart()
        {
            int awake = 0, start = 0;
            TestScene.Load(() =>
            {
                var events = TestScene.Add<StartupEvents>("Events");
                events.onAwake = new UnityEngine.Events.UnityEvent();
                events.onStart = new UnityEngine.Events.UnityEvent();
                events.onAwake.AddListener(() => awake++);
                events.onStart.AddListener(() => start++);
            });
            Assert.Equal((1, 0), (awake, start));
            Engine.Run(0.1f);
            Assert.Equal((1, 1), (awake, start));
        }
    }
}
