/*
 * Publishes rich presence to the Discord client through its game SDK and keeps that connection
 * alive. Setup makes the first attempt. A failure to construct the client or to run its callbacks
 * disposes it and schedules a retry five seconds of unscaled time later, which Update checks for
 * while the client is null. Update has to be called every frame to pump SDK callbacks, and that is
 * also how the cached user name and ID get filled in. The remaining methods build the localized
 * strings shown in the presence.
 */
using Discord;
using System;

public class RDRichPresence_Discord : RDRichPresenceHandler
{
    private Discord.Discord discord;

    /// <summary>
    /// These stay null and -1 until the SDK first reports the current user.
    /// </summary>
    private string currentUsername = null;
    private long currentUserID = -1;

    private float nextReconnectTime;
    private const float reconnectInterval = 5;

    private const long discordApplicationId = 0;
    private const uint steamAppId = 0;

    public override string UserName => currentUsername;
    public override long UserId => currentUserID;
    public override DiscordPresence Mode => Persistence.GetDiscordPresence();

    public override void Setup()
    {
        TryInitDiscord();
    }

    private void TryInitDiscord()
    {
        try
        {
            discord = new Discord.Discord(discordApplicationId, (System.UInt64)Discord.CreateFlags.NoRequireDiscord);
        }
        catch (Exception e)
        {
            RDTools.RDBaseDll.printes(string.Format("Discord is not initialized: {0}", e));
            // Leaves discord null and sets the retry time, so Update tries again after the
            // interval.
            Dispose();
        }

        if (discord != null)
        {
            // Register Steam launch method
            try
            {
                discord.GetActivityManager().RegisterSteam(steamAppId);
            }
            catch (ResultException e)
            {
                RDTools.RDBaseDll.printes("Discord: failed to register steam launch method: " + e.Message);
            }

            // Update username and user ID whenever the user is updated
            discord.GetUserManager().OnCurrentUserUpdate += () =>
            {
                // Runs from inside RunCallbacks in Update and refreshes the values returned by
                // UserName and UserId.
                var user = discord.GetUserManager().GetCurrentUser();
                currentUsername = user.Username;
                currentUserID = user.Id;
            };
        }
    }

    private void ScheduleReconnect()
    {
        // With an interval of 5, a failure at unscaled time 12 allows the next attempt at 17 or
        // later.
        nextReconnectTime = UnityEngine.Time.unscaledTime + reconnectInterval;
    }

    public override void Dispose()
    {
        discord?.Dispose();
        discord = null;

        // Dispose is also the failure path, so every teardown arms a reconnect.
        ScheduleReconnect();
    }

    public override void Update()
    {
        // Initialize if not already
        if (discord == null)
        {
            // Attempt to reconnect?
            if (UnityEngine.Time.unscaledTime >= nextReconnectTime)
            {
                TryInitDiscord();
            }
            // Returns after an attempt as well, so callbacks for a new client first run on the
            // next frame.
            return;
        }

        // Run Discord callbacks
        try
        {
            discord.RunCallbacks();
        }
        catch (Exception)
        {
            // Dispose if callback failed
            Dispose();
            return;
        }


    }

    public override void ClearPresence()
    {
        // The result callbacks here and in SetPresence are empty, so a failed clear or update goes
        // unreported.
        discord?.GetActivityManager().ClearActivity(result => { });
    }

    public override void SetPresence(string state, string details)
    {
        if (discord == null) return;

        // A non-empty details value is a key suffix: details "x" becomes the localized string for
        // "discord.x". An empty or null value is passed through unchanged.
        if (!RDUtils.IsNullOrEmpty(details)) details = RDString.Get("discord." + details);
        // Both strings are cut to at most 127 by RDUtils.TruncateAnyEncoding before being sent.
        state = RDUtils.TruncateAnyEncoding(state, 127);
        details = RDUtils.TruncateAnyEncoding(details, 127);

        Discord.Activity activity = new Activity()
        {
            State = state,
            Details = details,
            Assets =
            {
                LargeImage = "rhythm_doctor_icon_for_fb_png",
                LargeText = "Samurai.",
            },
        };

        discord?.GetActivityManager().UpdateActivity(activity, result => { });
    }

    public override string GetRWState()
    {
        // Puts the stored RhythmWeightlifter score into the localized template at its [score]
        // placeholder.
        return RDString.Get("rhythmWeightlifter.score").Replace("[score]", Persistence.GetLevelScore(Level.RhythmWeightlifter.ToString()).ToString());
    }

    public override string GetGameState(string cachedLevelName)
    {
        // Null and empty names both produce an empty state.
        if (!string.IsNullOrEmpty(cachedLevelName))
        {
            return cachedLevelName;
        }
        return string.Empty;
    }

    public override string GetEditorState(string cachedSong)
    {
        if (!string.IsNullOrEmpty(cachedSong))
        {
            // A song named "X" is inserted wherever the template has [level].
            return RDString.Get("discord.editedLevel").Replace("[level]", cachedSong);
        }
        return string.Empty;
    }
}
