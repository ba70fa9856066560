using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Xunit;

public class RecordTests
{
    [Fact]
    public void SavedRecordsComeBackThroughJsonWithNothingLost()
    {
        ResourceValues.Reset();
        ResourceValues.Instance.SetValues();
        Resource gear = ResourceValues.Instance.GetResource("IRON_GEAR");
        Resource loaded = JsonConvert.DeserializeObject<Resource[]>(JsonConvert.SerializeObject(new[] { gear }))[0];
        Assert.Equal((gear.value, gear.cost, gear.quantity, gear.isUnlocked, gear.name, gear.fromMachine, gear.fromResource),
            (loaded.value, loaded.cost, loaded.quantity, loaded.isUnlocked, loaded.name, loaded.fromMachine, loaded.fromResource));

        Player player = JsonConvert.DeserializeObject<Player>(JsonConvert.SerializeObject(new Player(true, false, 1234.5f, "20261218101500", new[] { 1f, 2f, 3f })));
        Assert.Equal((true, false, 1234.5f, "20261218101500"), (player.StopShowingRateButton, player.StopShowingFollowButton, player.Money, player.LastTimeSaved));
        Assert.Equal(new[] { 1f, 2f, 3f }, player.Timers);

        TransporterLineValues.Reset();
        TransporterLine line = TransporterLineValues.Instance.transporterLines[3];
        line.input.isPlaced = true;
        line.input.assemblyLineId = 1;
        line.resources.Enqueue(new TransporterResource(gear, 1.5f, 2.5f));
        line.resources.Enqueue(new TransporterResource(ResourceValues.Instance.GetResource("GOLD"), 4f, 4f));
        TransporterLine[] lines = JsonConvert.DeserializeObject<TransporterLine[]>(JsonConvert.SerializeObject(TransporterLineValues.Instance.transporterLines));
        Assert.Equal((3, true, 1, 3, false, -1), (lines[3].id, lines[3].input.isPlaced, lines[3].input.assemblyLineId, lines[3].output.id, lines[3].output.isPlaced, lines[3].output.assemblyLineId));
        Assert.Equal(new[] { ("IRON_GEAR", 1.5f, 2.5f), ("GOLD", 4f, 4f) }, lines[3].resources.Select(r => (r.resource.id, r.timeAfterPrevious, r.initialTimeAfterPrevious)));

        UpgradeValues.Reset();
        UpgradeValues.Instance.SetValues();
        UpgradeValues.Instance.upgrades[0].isUnlocked = true;
        List<Upgrade> upgrades = JsonConvert.DeserializeObject<List<Upgrade>>(JsonConvert.SerializeObject(UpgradeValues.Instance.upgrades));
        Assert.Equal(UpgradeValues.Instance.upgrades.Select(u => (u.id, u.machineID, u.method, u.cost, u.value, u.isUnlocked)), upgrades.Select(u => (u.id, u.machineID, u.method, u.cost, u.value, u.isUnlocked)));
    }

    [Theory]
    [InlineData(999.7f, 1000f, "999")]
    [InlineData(1500f, 1000f, "1.5K")]
    [InlineData(1234567f, 1000f, "1.23M")]
    public void NumbersAreShortenedWithTheirSuffixFromTheThresholdOn(float number, float threshold, string expected)
    {
        Assert.Equal(expected, number.TransformNumberToSuffixes(threshold));
    }
}
