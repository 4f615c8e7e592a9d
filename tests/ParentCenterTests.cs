/*
 * Checks PCTime parsing, carrying, arithmetic, comparisons, text formats and conversion to and
 * from hours.
 */
using Talmenix.ParentCenter.Core;
using Xunit;

public class ParentCenterTests {

    [Fact]
    public void TimesParseAddCompareFormatAndConvert() {
        // "1:90" carries 90 minutes into an hour, giving 2:30:00.
        var t = PCTime.Parse("1:90");
        Assert.True(t == new PCTime(2, 30, 0));
        // 2:30:00 + 0:45:30 = 3:15:30.
        var sum = t + new PCTime(0, 45, 30);
        Assert.Equal("3小时15分钟30秒", sum.ToString());
        Assert.Equal("03:15", sum.ToString("HH:MM"));
        Assert.True(sum > t && t < sum && sum >= t && t <= sum && t != sum);
        Assert.True(sum - t == new PCTime(0, 45, 30));
        // The float cast is in hours: 2:30 is 2.5.
        Assert.Equal(2.5f, (float)t);
        // 1.51 h is 1 h 30.6 min, which is 1:30:36.
        Assert.True((PCTime)1.51f == new PCTime(1, 30, 36));
        // 3 × 60 + 15 = 195; the seconds are dropped.
        Assert.Equal(195, sum.ToMinute());
    }

    [Fact]
    public void ConstructorCarriesSecondsAndMinutesUpward() {
        // 125 s carries 2 min, leaving 5 s; 59 + 2 = 61 min carries 1 h.
        Assert.True(new PCTime(0, 59, 125) == new PCTime(1, 1, 5));
    }

    [Fact]
    public void SubtractionBorrowsOneLevelAtATime() {
        // 10 − 20 s borrows a minute, which in turn borrows the hour: 0:59:50.
        Assert.True(new PCTime(1, 0, 10) - new PCTime(0, 0, 20) == new PCTime(0, 59, 50));
    }

    [Fact]
    public void TextLeavesOutZeroPartsAndPadsEachRun() {
        Assert.Equal("", new PCTime(0, 0, 0).ToString());
        Assert.Equal("1小时5秒", new PCTime(1, 0, 5).ToString());
        // Each run of letters pads its number to the run's length, so SSS turns 7 into 007.
        Assert.Equal("1:05:007", new PCTime(1, 5, 7).ToString("H:MM:SSS"));
    }

    [Fact]
    public void ParseTakesMissingPartsAsZeroAndRejectsText() {
        Assert.True(PCTime.Parse("5") == new PCTime(5, 0, 0));
        Assert.Throws<System.FormatException>(() => PCTime.Parse("a:1"));
    }

    [Fact]
    public void NumbersRoundSecondsAndCarryARoundedMinute() {
        // 0.99999 h is 3599.96 s, which rounds to 3600 s and carries up to 1 h.
        Assert.True((PCTime)0.99999f == new PCTime(1, 0, 0));
    }
}
