using System.Collections.Generic;
using strange.extensions.injector.api;
using TabTale;
using UnityEngine;
using Xunit;

public class NailSpaTests
{
    [Fact]
    public void ShowerHeadRunsAndReportsWhereItsWaterHits()
    {
        Host.Boot();
        GameObject wall = new GameObject("Face");
        wall.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 0.2f);
        wall.transform.position = new Vector3(0f, 0f, 3f);
        GameObject head = new GameObject("ShowerHead");
        head.AddComponent<ParticleSystem>().playOnAwake = false;
        TallenorMakeupShowerhead shower = head.AddComponent<TallenorMakeupShowerhead>();
        shower.ShowerEnd();
        var hits = new List<Bounds>();
        shower.OnShowerCollision = hits.Add;

        Host.Frames(2);
        Assert.False(shower.ShowerIsRunning);
        Assert.Empty(hits);

        shower.ShowerStart();
        Host.Frames(1);
        Assert.True(shower.ShowerIsRunning);
        Assert.Single(hits);
        Assert.Equal(2.9f, hits[0].center.z, 3);
        Assert.Equal(Vector3.zero, hits[0].size);

        shower.ShowerEnd();
        Host.Frames(2);
        Assert.False(shower.ShowerIsRunning);
        Assert.Single(hits);
    }
}
