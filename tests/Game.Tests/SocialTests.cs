/*
 * Drives the running game through its UI to test profile, settings, sign-in, mail, chat, guild and
 * leaderboard screens, and checks the outcome in labels, PlayerPrefs, UserData and the server's
 * own answers. Each test starts a GameRun, optionally with the "social" setup, and disposes it at
 * the end so no state leaks between tests. Clicks address UI objects by "Parent/Child" paths, and
 * Until polls a condition wherever a screen waits on a server reply. Device plays a second account
 * over HTTP against the same server, so tests can see one player's actions arrive at the other.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class SocialTests
{
    // another player on another device: its requests go straight to the stand-in server
    sealed class Device
    {
        /// <summary>
        /// One client per device keeps the cookies gathered in Post, so every later request carries
        /// this account's session.
        /// </summary>
        readonly HttpClient http = new HttpClient();
        readonly string server;
        public readonly string uid;

        /// <summary>
        /// Registers a new account, takes the uid from the answer, then logs in with that uid and
        /// the returned session; Post calls made before this finishes would run without a session.
        /// </summary>
        public Device(string server, string account)
        {
            this.server = server;
            JObject login = Post("user/register", "username", account, "password", "secret");
            uid = (string)login["uid"];
            Post("user/login", "uid", uid, "session_id", (string)login["session"]);
        }

        /// <summary>
        /// Fields come in name/value pairs, so ("id", "7") posts id=7; an odd count throws at
        /// fields[i + 1], and a repeated name keeps its last value.
        /// </summary>
        public JObject Post(string action, params string[] fields)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            for (int i = 0; i < fields.Length; i += 2)
                form[fields[i]] = fields[i + 1];
            // Blocks on .Result, so each call finishes before the test goes on and no request
            // overlaps another.
            HttpResponseMessage res = http.PostAsync(server + action, new FormUrlEncodedContent(form)).Result;
            IEnumerable<string> cookies;
            // Only the name=value part before the first ';' is kept, and it is added to the
            // default headers rather than replacing anything, so each response that sets a cookie
            // adds one more Cookie header.
            if (res.Headers.TryGetValues("Set-Cookie", out cookies))
                foreach (string c in cookies)
                    http.DefaultRequestHeaders.Add("Cookie", c.Split(';')[0]);
            JObject answer = JObject.Parse(res.Content.ReadAsStringAsync().Result);
            // When "data" is a JSON object it is returned as is and "status" is dropped;
            // otherwise, for an array or a plain value, it is wrapped as { value, status }, which
            // is why chat lists are read through ["value"] and a join result through ["status"].
            return answer["data"] as JObject ?? new JObject { { "value", answer["data"] }, { "status", answer["status"] } };
        }
    }

    [Fact]
    public void J3_ProfileCardRandomNameSettingsAndExchangeCode()
    {
        // A fresh account starts with the nickname Runner and no experience, which the first two
        // label checks rely on.
        using (GameRun game = new GameRun().Start())
        {
            game.Click("SignInPanel/CloseButton");
            game.Click("MainPanel/Main_Character_Icon");
            Assert.Equal("Runner", game.Label("CharacterSettingPanel/Main_Str_CharacterName"));
            Assert.Equal("0/100", game.Label("CharacterSettingPanel/Main_Str_exp"));

            game.Click("CharacterSettingPanel/NameBtn");
            // The random name button builds one of four names, two first parts by two second
            // parts, so the check accepts any of them.
            game.Click("ChangeNamePanel/Button_Sieve");
            string name = game.Find("ChangeNamePanel/TextArea").GetComponent<UIInput>().value;
            Assert.Contains(name, new[] { "SwiftFox", "SwiftRunner", "BraveFox", "BraveRunner" });
            game.Click("ChangeNamePanel/CommitButton");
            // Committing closes the rename panel only after the server answers, and the profile
            // card closes with it.
            game.Until(() => game.Find("ChangeNamePanel") == null);
            Assert.Equal(name, game.Label("MainPanel/Main_Str_CharacterName"));
            Assert.Null(game.Find("CharacterSettingPanel"));

            game.Click("MainPanel/Main_Character_Icon");
            game.Click("CharacterSettingPanel/Button");
            // The short wait lets the settings panel open before its check boxes are clicked.
            game.Wait(0.1f);
            game.Click("SystemSettingPanel/BackgroundMusicCheckBox");
            game.Click("SystemSettingPanel/GameMusicCheckBox");
            game.Click("SystemSettingPanel/LeftHand");
            // Settings are stored in PlayerPrefs as the strings "true", "false" and "left", not as
            // bools.
            Assert.Equal("false", PlayerPrefs.GetString("GameMusicSwitch"));
            Assert.True(UIAudioManagement.Instance.bOff);
            Assert.Equal("false", PlayerPrefs.GetString("BackgroundMusicSwitch"));
            Assert.False(Camera.main.GetComponent<AudioSource>().isPlaying);
            Assert.Equal("left", PlayerPrefs.GetString("GamePadHand"));
            // Turning background music back on should restart the camera's AudioSource while game
            // sound stays off.
            game.Click("SystemSettingPanel/BackgroundMusicCheckBox");
            Assert.Equal("true", PlayerPrefs.GetString("BackgroundMusicSwitch"));
            Assert.True(Camera.main.GetComponent<AudioSource>().isPlaying);

            game.Click("SystemSettingPanel/ExchangeCodeButton");
            NGUIHost.Type(game.Find("InputMessageBox/InputBox"), "PELVELIA2015");
            game.Click("InputMessageBox/OKButton");
            // The code dialog closes at once, and the result notice only shows when the server
            // answers, hence the Until.
            Assert.Null(game.Find("InputMessageBox"));
            game.Until(() => game.Label("NoticePanel/Label") == "Code exchanged.");
        }
    }

    [Fact]
    public void Names_AndMessages_AreRefusedWhenEmptyOrWithAForbiddenWord()
    {
        using (GameRun game = new GameRun("social").Start())
        {
            game.Click("SignInPanel/CloseButton");
            game.Click("MainPanel/Main_Character_Icon");
            game.Click("CharacterSettingPanel/NameBtn");
            // A name of spaces only counts as empty, not as a name made of spaces.
            NGUIHost.Type(game.Find("ChangeNamePanel/TextArea"), "   ");
            game.Click("ChangeNamePanel/CommitButton");
            Assert.Equal("Please enter a name.", game.Label("NoticePanel/Label"));
            NGUIHost.Type(game.Find("ChangeNamePanel/TextArea"), "g m");
            game.Click("ChangeNamePanel/CommitButton");
            Assert.Equal("This name contains a forbidden word.", game.Label("NoticePanel/Label"));
            // Neither refused name reaches the server, so the nickname stays at its default.
            Assert.Equal("Runner", UserData.instance.nickname);
            game.Click("ChangeNamePanel/CancelButton");
            game.Click("CharacterSettingPanel/CloseButton");

            game.Click("MainPanel/Chat");
            game.Click("ChatPanel/SendButton");
            Assert.Equal("Please enter a message.", game.Label("NoticePanel/Label"));
            // Text is typed at the ChatPanel root; the empty send above had nothing typed at all.
            NGUIHost.Type(game.Find("ChatPanel"), "no che at");
            game.Click("ChatPanel/SendButton");
            Assert.Equal("Your message contains a forbidden word.", game.Label("NoticePanel/Label"));
            game.Click("ChatPanel/ExpandButton");
            // Collapsing the chat takes time; without the wait the guild button may be clicked
            // while the chat still covers it.
            game.Wait(0.5f);

            game.Click("MainPanel/Guild");
            game.Click("NotInGuild/Button_CreateGuild");
            game.Click("CreateGuildPanel/CreateGuild");
            Assert.Equal("Please enter a guild name.", game.Label("NoticePanel/Label"));
            NGUIHost.Type(game.Find("CreateGuildPanel/Input"), "Club gm");
            game.Click("CreateGuildPanel/CreateGuild");
            Assert.Equal("This guild name is not allowed.", game.Label("NoticePanel/Label"));
            game.Wait(0.5f);
            // -1 stands for no guild, so a refused creation leaves the player outside any guild.
            Assert.Equal(-1, UserData.instance.guildid);
        }
    }

    [Fact]
    public void LevelGates_AnswerWithATooltip()
    {
        using (GameRun game = new GameRun().Start())
        {
            game.Click("SignInPanel/CloseButton");
            game.Click("MainPanel/LeaderBoard");
            // Each locked button shows a notice naming its unlock level and opens no panel.
            Assert.Equal("Unlocks at level 11.", game.Label("NoticePanel/Label"));
            game.Click("MainPanel/Chat");
            Assert.Equal("Unlocks at level 13.", game.Label("NoticePanel/Label"));
            // Setting level 17 puts the player one level under the guild gate of 18, so the guild
            // button is still refused.
            UserData.instance.UpdateData(UserData.UpdateType.Level, 17);
            game.Click("MainPanel/Guild");
            Assert.Equal("Unlocks at level 18.", game.Label("NoticePanel/Label"));
            Assert.Null(game.Find("RankingPanel"));
            Assert.Null(game.Find("ChatPanel"));
            Assert.Null(game.Find("GuildPanel"));
        }
    }

    [Fact]
    public void J13_DailySignInOncePerDay()
    {
        using (GameRun game = new GameRun().Start())
        {
            // The reward items load after startup, so the test waits for the first amount label
            // before reading the count.
            game.Until(() => game.Find("SignInPanel/Item0/Amount") != null);
            Assert.Equal("0", game.Label("SignInPanel/Label_checkintime"));
            game.Click("SignInPanel/Item0");
            Assert.Equal("1000", game.Label("TodayBenefitPanel/Num"));
            game.Click("TodayBenefitPanel/OkBtn");
            // The count only goes from 0 to 1 after the benefit panel is dismissed and the server
            // confirms.
            game.Until(() => game.Label("SignInPanel/Label_checkintime") == "1");
            Assert.Null(game.Find("TodayBenefitPanel"));
            Assert.Equal(1, UserData.instance.checkinprogress);

            // A second sign-in on the same day claims nothing: the coin panel shows day 2 instead.
            game.Click("SignInPanel/Item1");
            Assert.Null(game.Find("TodayBenefitPanel"));
            Assert.Equal("2", game.Label("CoinBenefitPanel/Day"));
        }
    }

    [Fact]
    public void J14_MailReadClaimDelete()
    {
        using (GameRun game = new GameRun().Start())
        {
            game.Click("SignInPanel/CloseButton");
            game.Click("MainPanel/Mail");
            game.Until(() => game.Find("MailGrid/1") != null);
            game.Click("MailGrid/1");
            Assert.Equal("A gift for a new runner.", game.Label("MailBoxPanel/MailContent"));
            // A mail with an attachment offers only the get button, so no delete button is shown.
            Assert.Null(game.Find("MailBoxPanel/DeleteButton"));
            game.Click("MailBoxPanel/GetButton");
            game.Until(() => game.Find("ItemConfirmPanel") != null);
            Assert.Equal("X1000", game.Label("ItemConfirmPanel/Value"));
            // Claiming removes the mail from the grid and shows a confirm panel with X1000, which
            // then closes by itself.
            Assert.Null(game.Find("MailGrid/1"));
            game.Until(() => game.Find("ItemConfirmPanel") == null);

            game.Click("MailGrid/2");
            Assert.Equal("Guilds open at level 18.", game.Label("MailBoxPanel/MailContent"));
            // A mail without an attachment has a delete button, and deleting it also closes the
            // open mail view.
            game.Click("MailBoxPanel/DeleteButton");
            game.Until(() => game.Find("MailGrid/2") == null);
            Assert.Null(game.Find("MailBoxPanel/MailGroup"));
            Assert.Null(game.Find("ItemConfirmPanel"));
        }
    }

    [Fact]
    public void J15_ChatPublicGuildAndPrivate()
    {
        using (GameRun game = new GameRun("social").Start())
        {
            Device elder = new Device(game.server, "elder");
            // Group 0 is public chat, and the message is posted before the game opens chat, so it
            // must arrive as history.
            elder.Post("chat/p2g/send", "groupID", "0", "msg", "hi Runner");
            game.Click("SignInPanel/CloseButton");
            game.Click("MainPanel/Chat");
            game.Until(() => game.Label("ChatPanel/Grid/Elder/Label") == "hi Runner");
            NGUIHost.Type(game.Find("ChatPanel"), "hello everyone");
            game.Click("ChatPanel/SendButton");
            // The second device polls until the public list holds both messages: its own and the
            // one just sent.
            game.Until(() => elder.Post("chat/p2g/get", "groupID", "0", "start", "0")["value"].Count() == 2);

            game.Click("ChatPanel/TabGuildChat");
            // Guild chat is refused while the player has no guild.
            Assert.Equal("You have not joined a guild yet.", game.Label("NoticePanel/Label"));

            game.Click("ChatPanel/Grid/Elder");
            Assert.Equal("Talk privately with Elder?", game.Label("NoticePanel/Label"));
            game.Click("NoticePanel/OKBtn");
            // The wall-clock wait runs through Until so the game keeps updating while the private
            // tab switches in.
            System.DateTime answered = System.DateTime.Now.AddSeconds(0.5);
            game.Until(() => System.DateTime.Now > answered);
            Assert.True(game.Find("TabPrivateChat").GetComponent<UIToggle>().value);
            NGUIHost.Type(game.Find("ChatPanel"), "hello Elder");
            game.Click("ChatPanel/SendButton");
            game.Until(() => game.Label("ChatPanel/Grid/Runner/Label") == "hello Elder");
            // The first entry of the other device's private list must be the message the game just
            // sent.
            Assert.Equal("hello Elder", (string)elder.Post("chat/p2p/getAll", "start", "0")["value"][0]["message"]);
        }
    }

    [Fact]
    public void J16_GuildListSearchApplyCreateDissolveQuickJoin()
    {
        using (GameRun game = new GameRun("social").Start())
        {
            game.Click("SignInPanel/CloseButton");
            game.Click("MainPanel/Guild");
            // The list is filled from the server, so the test waits for guild 1 to show.
            game.Until(() => game.Label("NotInGuild/Grid/1/Name") == "Runners");

            game.Click("NotInGuild/Button_SearchGuild");
            NGUIHost.Type(game.Find("SearchPanel/Input"), "Nobody");
            game.Click("SearchPanel/Search");
            game.Until(() => game.Label("NoticePanel/Label") == "No guild matches.");
            NGUIHost.Type(game.Find("SearchPanel/Input"), "Runners");
            game.Click("SearchPanel/Search");
            // A search with a match closes the search panel; one without a match leaves it open
            // behind a notice.
            game.Until(() => game.Find("SearchPanel") == null);
            game.Click("NotInGuild/Grid/1/Button_Join");
            game.Until(() => game.Label("NoticePanel/Label") == "Application sent. Waiting for the guild's review.");
            // Joining that guild sends an application, so guildid stays -1 until the guild
            // accepts.
            Assert.Equal(-1, UserData.instance.guildid);

            game.Click("NotInGuild/Button_CreateGuild");
            game.Click("CreateGuildPanel/Choose");
            game.Click("GuildIconSelectPanel/Grid/5");
            // Choosing icon 5 sets the preview sprite to Guild_5, and the new guild keeps that
            // icon.
            Assert.Equal("Guild_5", game.Find("CGP_Icon").GetComponent<UISprite>().spriteName);
            NGUIHost.Type(game.Find("CreateGuildPanel/Input"), "Swift Club");
            game.Click("CreateGuildPanel/CreateGuild");
            game.Until(() => game.Label("InGuild/GuildName") == "Swift Club");
            Assert.Equal("Guild_5", game.Find("InGuild/GuildIcon").GetComponent<UISprite>().spriteName);
            Assert.Equal("President", game.Label("GuildMemberList/Identity"));
            // Creating a guild is expected to leave the player with 0 gems.
            Assert.Equal(0, UserData.instance.gem);

            game.Click("GuildPanel/CloseButton");
            game.Click("MainPanel/Main_Character_Icon");
            game.Until(() => game.Label("CharacterSettingPanel/Main_Str_GuildName") == "Swift Club");
            game.Click("CharacterSettingPanel/Btn_BreakupGuild");
            Assert.Equal("Dissolve the guild Swift Club?", game.Label("NoticePanel/Label"));
            game.Click("NoticePanel/OKBtn");
            // The guild name label is removed from the profile card once the dissolve is
            // confirmed.
            game.Until(() => game.Find("CharacterSettingPanel/Main_Str_GuildName") == null);
            Assert.Equal(-1, UserData.instance.guildid);
            game.Click("CharacterSettingPanel/CloseButton");

            game.Click("MainPanel/Guild");
            // Quick join puts the player straight into a guild with no application, here guild 1.
            game.Click("NotInGuild/Button_JoinGuild");
            game.Until(() => game.Label("InGuild/GuildName") == "Runners");
            Assert.Equal(1, UserData.instance.guildid);
        }
    }

    [Fact]
    public void J17_GuildLeadManagesApplicationsMembersNoticeSettingsThenHandsOverAndQuits()
    {
        using (GameRun game = new GameRun("social").Start())
        {
            game.Click("SignInPanel/CloseButton");
            game.Click("MainPanel/Guild");
            game.Click("NotInGuild/Button_CreateGuild");
            NGUIHost.Type(game.Find("CreateGuildPanel/Input"), "Swift Club");
            game.Click("CreateGuildPanel/CreateGuild");
            game.Until(() => game.Label("InGuild/GuildName") == "Swift Club");
            // The id of the created guild is kept so the other devices can apply to it and read it
            // back at the end.
            string id = UserData.instance.guildid.ToString();

            game.Click("InGuild/SettingBtn");
            // One step right on the join type and on the level need; the join type is read back at
            // the end as applytype 1.
            game.Click("GuildSettingPanel/Type/Right");
            game.Click("GuildSettingPanel/LvRequire/Right");
            game.Click("GuildSettingPanel/ConfirmChangeBtn");
            game.Until(() => game.Find("GuildSettingPanel") == null);
            game.Click("NoticeGroup/NoticeResetBtn");
            NGUIHost.Type(game.Find("GuildNoticeResetPanel/Input"), "Run every day!");
            game.Click("GuildNoticeResetPanel/OkBtn");
            game.Until(() => game.Find("GuildNoticeResetPanel") == null);
            Assert.Equal("Run every day!", game.Label("InGuild/GuildNotice"));

            Device elder = new Device(game.server, "elder");
            // The data of a join answer is not an object, so Post wraps it and the status 301 is
            // read from the wrapper; the elder then shows up as an applicant, not as a member.
            Assert.Equal(301, (int)elder.Post("guild/join", "id", id)["status"]);
            Device shopper = new Device(game.server, "shopper");
            shopper.Post("guild/join", "id", id);
            // Closing and reopening the guild panel makes it load the applications again.
            game.Click("GuildPanel/CloseButton");
            game.Click("MainPanel/Guild");
            game.Until(() =>
            {
                // Each poll clicks the apply tab again to refresh the list until the elder's
                // application appears.
                game.Click("InfoGroup/TabApply");
                return game.Find("ApplyPanel/" + elder.uid) != null;
            });
            Assert.Equal("Elder", game.Label("ApplyPanel/" + elder.uid + "/Name"));
            game.Click("ApplyPanel/" + elder.uid);
            game.Click("ApplyPanel/" + shopper.uid);
            // Both applicants were selected by the clicks above, so passing all makes both
            // members.
            game.Click("ApplyPanel/PassAllBtn");
            game.Until(() => game.Label("GuildMemberList/" + elder.uid + "/Name") == "Elder");
            Assert.Null(game.Find("ApplyPanel/" + elder.uid));

            // the level 20 member, listed above the elder, is removed: the elder takes its place
            game.Click("InfoGroup/TabMember");
            Vector3 second = game.Find("MemberPanel/" + shopper.uid).transform.localPosition;
            game.Click("MemberPanel/" + shopper.uid);
            game.Click("ManageBack/Btn_remove");
            game.Click("NoticePanel/OKBtn");
            game.Until(() => game.Find("MemberPanel/" + shopper.uid) == null);
            // The wait lets the list lay itself out again before the positions are compared.
            game.Wait(0.1f);
            Assert.Equal(second, game.Find("MemberPanel/" + elder.uid).transform.localPosition);
            game.Click("MemberPanel/" + elder.uid);
            game.Click("ManageBack/Btn_assign");
            // Assigning the elite rank shows as the identity Elder on the member row.
            game.Click("ManageBack/Btn_elite");
            game.Click("NoticePanel/OKBtn");
            game.Until(() => game.Label("MemberPanel/" + elder.uid + "/Identity") == "Elder");

            game.Click("GuildMemberList/" + elder.uid);
            Assert.Equal("Elder", game.Label("GuildChatPanel/Name"));
            game.Click("GuildChatPanel/PrayBtn");
            // A free pray on another member closes the pray panel and shows an item confirm.
            game.Click("GuildPrayOthersPanel/PrayFree");
            game.Until(() => game.Find("ItemConfirmPanel") != null);
            Assert.Null(game.Find("GuildPrayOthersPanel"));
            game.Click("MainGroup/Btn_Pray");
            game.Until(() => game.Label("GuildPrayPanel/Text_PrayGetCoin") == "0");
            game.Click("GuildPrayPanel/Btn_GetPrayCoin");
            // With 0 worship coins, collecting is refused with a notice.
            Assert.Equal("No worship coins to collect.", game.Label("NoticePanel/Label"));
            game.Click("GuildPrayPanel/GuildPrayCloseBtn");

            game.Click("MemberPanel/" + elder.uid);
            game.Click("ManageBack/Btn_assign");
            game.Click("ManageBack/Btn_president");
            game.Click("NoticePanel/OKBtn");
            game.Until(() => game.Label("MemberPanel/" + elder.uid + "/Identity") == "President");

            game.Click("GuildPanel/CloseButton");
            game.Click("MainPanel/Main_Character_Icon");
            game.Until(() => game.Find("CharacterSettingPanel/Btn_QuitGuild") != null);
            // Once the presidency is handed over, the profile card offers quit instead of
            // dissolve.
            Assert.Null(game.Find("CharacterSettingPanel/Btn_BreakupGuild"));
            game.Click("CharacterSettingPanel/Btn_QuitGuild");
            game.Click("NoticePanel/OKBtn");
            game.Until(() => UserData.instance.guildid == -1);
            JObject guild = elder.Post("guild/getinfo", "id", id);
            Assert.Equal("Elder", (string)guild["lead"]["name"]);
            // The member list is empty: the removed member and the player who quit are gone, and
            // the elder is now listed as lead, not as member.
            Assert.Empty(guild["member"]);
            Assert.Equal(1, (int)guild["applytype"]);
            Assert.Equal("Run every day!", (string)guild["notice"]);
        }
    }

    [Fact]
    public void J18_LeaderboardsAndAPlayersCard()
    {
        using (GameRun game = new GameRun("social").Start())
        {
            game.Click("SignInPanel/CloseButton");
            game.Click("MainPanel/LeaderBoard");
            // The test waits for three rows and the not-ranked marker, since the player has no
            // rank and MyRank stays absent.
            game.Until(() => game.Find("RankingPanel/RankingItem2") != null && game.Find("RankingPanel/NotOnRL") != null);
            Assert.Equal("Pelvelia", game.Label("RankingItem0/CharacterName"));
            Assert.Equal("3000", game.Label("RankingItem0/RunningValue"));
            Assert.Null(game.Find("RankingPanel/MyRank"));

            game.Click("RankingPanel/RankingItem1");
            game.Until(() => game.Find("LeaderBoardUserInfoPanel") != null);
            Assert.Equal("Swift", game.Label("LeaderBoardUserInfoPanel/namelabel"));
            Assert.Equal("10", game.Label("LeaderBoardUserInfoPanel/levelvalue"));
            // The short wait lets the card finish opening before its close button is clicked.
            game.Wait(0.1f);
            game.Click("LeaderBoardUserInfoPanel/Closebutton");

            game.Click("RankingPanel/Tab2");
            // Tab2 rows carry a unit label and Tab3 rows do not, which is how the test knows each
            // tab has loaded.
            game.Until(() => game.Find("RankingItem0/UnitLabel") != null);
            game.Click("RankingPanel/Tab3");
            game.Until(() => game.Find("RankingItem0/UnitLabel") == null);
            // a PvP row's card is the answer to rtpvpuserinfo (by region and coreID), not a look-up by name
            game.Click("RankingPanel/RankingItem1");
            game.Until(() => game.Find("LeaderBoardUserInfoPanel") != null);
            Assert.Equal("Pelvelia", game.Label("LeaderBoardUserInfoPanel/namelabel"));
            game.Wait(0.1f);
            game.Click("LeaderBoardUserInfoPanel/Closebutton");
            game.Click("RankingPanel/CloseBtn");
            // Closing the leaderboard returns to the main panel.
            Assert.NotNull(game.Find("MainPanel"));
        }
    }
}
