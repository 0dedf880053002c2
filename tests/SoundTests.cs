/*
 * Checks the sound manager, its groups and channels against the Engine clock, advancing time in
 * multiples of AudioClip.PLACEHOLDER_LENGTH. Each test plays through BELVONIASoundManager.Instance
 * or a new BELVONIASoundGroup. It then reads channel state, completion callbacks, volumes and
 * PlayerPrefs after set stretches of simulated time.
 */
using System;
using UnityEngine;
using Xunit;

public class SoundTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for every test and disposes it afterwards, so each test runs
    /// inside its own EngineTestScope.
    /// </summary>
    readonly EngineTestScope _scope = new EngineTestScope();

    public void Dispose()
    {
        _scope.Dispose();
    }

    [Fact]
    public void SoundEffectPlaysForItsLengthAndFreesItsChannel()
    {
        bool completed = false;
        // The path as Definitions writes it, doubled prefix included.
        BELVONIASoundChannel channel = BELVONIASoundManager.Instance.PlaySFX(Definitions.SLIDING_RELEASE,
            BELVONIASoundChannel.Priorities.Normal, sender => completed = true);

        Assert.True(channel.Channel.isPlaying);
        // Half a clip length in, the sound still plays and the callback has not fired. After a
        // further full length, 1.5 lengths in all, it has ended, the callback has run and the
        // freed channel's priority is back to Low.
        Engine.RunSeconds(AudioClip.PLACEHOLDER_LENGTH / 2);
        Assert.True(channel.IsPlaying);
        Assert.False(completed);

        Engine.RunSeconds(AudioClip.PLACEHOLDER_LENGTH);
        Assert.False(channel.IsPlaying);
        Assert.True(completed);
        Assert.Equal(BELVONIASoundChannel.Priorities.Low, channel.Priority);
    }

    [Fact]
    public void BusyGroupAppliesItsPriorityRule()
    {
        // One channel under the keep rule: a second sound at the same priority gets null. A higher
        // priority takes over the busy channel and raises its priority to Highest.
        BELVONIASoundGroup keep = new BELVONIASoundGroup("keep", 1, BELVONIASoundGroup.Criterias.KeepOldChannelWithSamePriority);
        BELVONIASoundChannel first = keep.PlaySound(Definitions.BUTTON_CLICK, BELVONIASoundChannel.Priorities.Normal, null);
        Assert.Null(keep.PlaySound(Definitions.MENU_IN, BELVONIASoundChannel.Priorities.Normal, null));
        Assert.Same(first, keep.PlaySound(Definitions.MENU_IN, BELVONIASoundChannel.Priorities.Highest, null));
        Assert.Equal(BELVONIASoundChannel.Priorities.Highest, first.Priority);

        // Under the replace rule the same priority takes the channel and runs the replaced sound's
        // completion callback. A lower priority still gets null.
        BELVONIASoundGroup replace = new BELVONIASoundGroup("replace", 1, BELVONIASoundGroup.Criterias.ReplaceOldChannelWithSamePriority);
        bool replacedCompleted = false;
        BELVONIASoundChannel channel = replace.PlaySound(Definitions.BUTTON_CLICK, BELVONIASoundChannel.Priorities.Normal, sender => replacedCompleted = true);
        Assert.Same(channel, replace.PlaySound(Definitions.MENU_IN, BELVONIASoundChannel.Priorities.Normal, null));
        Assert.True(replacedCompleted);
        Assert.Null(replace.PlaySound(Definitions.BUTTON_CLICK, BELVONIASoundChannel.Priorities.Low, null));
    }

    [Fact]
    public void VolumesReachTheChannelsAndTheMusicAndAreKept()
    {
        BELVONIASoundManager manager = BELVONIASoundManager.Instance;
        BELVONIASoundChannel playing = manager.PlaySFX(Definitions.BUTTON_CLICK);
        // The general volume reaches a channel that is already playing as well as one started
        // afterwards.
        manager.GeneralVolume = 0.25f;
        Assert.Equal(0.25f, playing.GetVolume());
        Assert.Equal(0.25f, manager.PlaySFX(Definitions.MENU_IN).GetVolume());

        manager.BackgroundMusicAudioClip = BELVONIASoundManager.LoadAudioClip(Definitions.MUSIC_INGAME);
        manager.MusicVolume = 0.75f;
        // The music is the looping AudioSource on the manager; three clip lengths later it is
        // still playing.
        AudioSource music = Array.Find(manager.GetComponents<AudioSource>(), source => source.loop);
        Assert.Equal(0.75f, music.volume);
        Engine.RunSeconds(AudioClip.PLACEHOLDER_LENGTH * 3);
        Assert.True(music.isPlaying);

        // Both volumes are written to PlayerPrefs, and the general volume's key is GlobalVolume
        // rather than the property's name.
        Assert.Equal(0.25f, PlayerPrefs.GetFloat("GlobalVolume"));
        Assert.Equal(0.75f, PlayerPrefs.GetFloat("MusicVolume"));
    }

    [Fact]
    public void MutePauseAndResume()
    {
        BELVONIASoundManager manager = BELVONIASoundManager.Instance;
        BELVONIASoundGroup group = new BELVONIASoundGroup("group", 2, BELVONIASoundGroup.Criterias.KeepOldChannelWithSamePriority);
        group.IsMuted = true;
        // Muting a group mutes each of its channels.
        Assert.True(group.Channels.TrueForAll(channel => channel.Channel.mute));

        bool completed = false;
        BELVONIASoundChannel sfx = manager.PlaySFX(Definitions.TOWEL, BELVONIASoundChannel.Priorities.Normal, sender => completed = true);
        Engine.RunSeconds(AudioClip.PLACEHOLDER_LENGTH / 2);
        // The sound is paused half way through; two lengths of paused time neither finish it nor
        // fire its callback.
        manager.PauseAllPlayingChannels();
        Engine.RunSeconds(AudioClip.PLACEHOLDER_LENGTH * 2);
        Assert.True(sfx.IsPaused);
        Assert.False(completed);

        manager.ResumeAllChannels();
        // Paused time does not count. A quarter more (three quarters played) leaves it unfinished,
        // and another half (1.25 lengths) ends it.
        Engine.RunSeconds(AudioClip.PLACEHOLDER_LENGTH / 4);
        Assert.False(completed);
        Engine.RunSeconds(AudioClip.PLACEHOLDER_LENGTH / 2);
        Assert.True(completed);
    }
}
