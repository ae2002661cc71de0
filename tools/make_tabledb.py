#!/usr/bin/env python3
# Writes Assets/StreamingAssets/TableDB.bytes, the game data that Table_Load.Load_TableDB reads.
# Run from the repository root: python3 tools/make_tabledb.py
#
# The file has no header: 28 tables back to back, each a fixed number of rows, each row its
# fields in Table_Load's read order. Types: i = Int32, f = Single (both little-endian),
# s = string as .NET BinaryWriter writes it (7-bit encoded byte length, then UTF-8).
# Values are plain rising formulas; times are in seconds.
import os
import re
import struct

OUT = os.path.join("Assets", "StreamingAssets", "TableDB.bytes")

# ---------------------------------------------------------------- texts (Multilingual, US column)
# Literal ids the code uses; {n} placeholders match the arguments each caller formats.
TEXT = {
    100000: "BUY", 100001: "LEVEL UP", 100003: "Hearts: {0}", 100004: "Seed chance: {0}",
    100005: "Seeds drop while you tap the oasis.", 100006: "Next boost at Lv ",
    100007: "Goal: {0} hearts", 100008: "Condition: {0}", 100009: "All-quest bonus at Lv ",
    100010: "Hearts per tap: {0}", 100011: "Next boost at Lv ", 100012: "Next great boost at Lv ",
    100013: "MAX", 100014: "{0}%", 100015: "New Artifact!",
    100016: "You found an artifact. See the Artifact tab.", 100017: "Reward",
    100018: "You received hearts.", 100019: "You received gems.",
    100020: "Thank you for your purchase!", 100021: "Your purchase has been restored.",
    100031: "Rebirths {0} / Pieces {1}", 100032: "Pieces on rebirth: {0}",
    100033: "Rebirth starts the oasis over and gives pieces.", 100034: "Rebirth opens at {0}",
    100035: "Pieces upgrade artifacts.", 100052: "x{0}", 100053: "x{0}", 100054: "FREE",
    100056: "UPGRADE", 100057: "UNLOCK", 100059: "Quest speed x{0}!", 100060: "Quest hearts x{0}!",
    100061: "{0} / sec", 100062: "AUTO", 100063: "+{0}", 100065: "Seed hearts x{0}!",
    100066: "{0} per seed", 100067: "Tap hearts x{0}!", 100068: "{0} per tap", 100069: "UPGRADE",
    100070: "Lv {0} {1}", 100071: "{0} sec", 100072: "Requires Lv {0}", 100073: "Time left {0}",
    100074: "Goal {0}", 100075: "Condition: {0}", 100076: "START", 100077: "BUSY",
    100078: "REWARD", 100087: "Coming soon.", 100088: "Buy quest automation.",
    100090: "Automated quests pay without a tap.", 100099: "OK", 100124: "EASY REWARD",
    100126: "Come back tomorrow for more rewards.", 100132: "Gem Bonus",
    100148: "Do you want to quit the game?", 100149: "Yes", 100150: "No", 100151: "Quit",
    100211: "Please describe your problem below.", 100212: "Oasis support",
    100215: "Look at my oasis!", 100216: "Share", 100217: "Permission needed",
    100218: "Allow storage access to share your picture.", 100223: "Coming soon",
    100224: "MAX", 100227: "Rate us", 100232: "Do you want to buy this?",
    100234: " pieces received", 100241: "Play Oasis with me!", 100245: "Notice",
    100251: "PURCHASED", 100256: "Are you enjoying the game?",
    100257: "Would you rate the game? You get gems as a thank-you.",
    100258: "Thank you! Here are your gems.", 100272: "New missions in {0}", 100275: "Camera",
    100276: "Take a picture of your animals with the camera.",
    100287: "Please sign in to Google Play first.", 110000: "All animal slots are in use.",
    110002: "You got {0} gems!", 200010: "Skip tutorial",
    200019: "Do you want to skip the tutorial?", 200020: "Tutorial reward",
    400001: "Add one more animal slot.", 400002: "New Animal!", 400009: "You received an animal.",
    400010: "FREE", 501008: "Day {0}", 700002: "Next reward in {0}", 700003: "{0} days in a row",
    700007: "{0} days", 700008: "{0} hours", 700009: "{0} minutes",
    1: "Oasis", 2: "Quest", 3: "Explore", 4: "Artifact", 5: "Heart Shop", 6: "Gem Shop",
    100295: "Options", 100296: "Language",
}
# The few texts given in other languages too (Multilingual column: 0 KR, 2 JP), to see a language change.
LOCAL = {100295: {0: "옵션", 2: "オプション"}, 100296: {0: "언어", 2: "言語"}}
# Picture-guide pages (TutorialManager), in page order.
GUIDE = [100164, 100165, 100166, 100168, 100169, 100170, 100172, 100174, 100176, 100178, 100180,
         100182, 100183, 100184, 100186, 100187, 100188, 100190, 100191, 100192, 100193, 100194,
         100197, 100199, 100200, 100201, 100203, 100204, 100205, 100206]
GUIDE_TEXT = """Welcome to your oasis!|Tap the oasis to gather hearts.|Spend hearts to grow your oasis.
|A higher oasis level gives more hearts per tap.|Every few levels the hearts per tap are boosted.
|Seeds sometimes drop when you tap.|Use your seeds to start a seed festival.
|During the festival hearts keep coming in.|Level up the seed for more hearts per seed.
|Skills open as the oasis grows.|Buy skills with gems.|Cloud taps the oasis for you.
|Waterhole gives many hearts at once.|Rain and Wind boost your hearts for a while.
|Skills need time to cool down.|Rebirth starts the oasis over.|You keep your pieces after a rebirth.
|Quests earn hearts over time.|Collect the reward when a quest ends.
|Level up quests for bigger rewards.|Quests get faster at certain levels.
|Raise all quests together for a bonus.|Expeditions bring back hearts and pieces.
|Hearts earned during an expedition fill its goal.|Only one expedition runs at a time.
|A reached goal levels up the expedition.|Artifacts give lasting bonuses.
|Artifacts unlock as you play.|Upgrade artifacts with pieces.|Check the Artifact tab often."""
TEXT.update(zip(GUIDE, (t.strip() for t in GUIDE_TEXT.replace("\n", "").split("|"))))
for i in range(1, 6):  # UIControlManager.SetOpenedNote: 110003 + Music_Lv index
    TEXT[110003 + i] = "Note %d is now open!" % (i + 3)


def text(tid, s):
    """Registers a table-stored text id and returns it."""
    assert TEXT.get(tid, s) == s, tid
    TEXT[tid] = s
    return tid


# ---------------------------------------------------------------- tables
# Each entry: (field types, rows). Types follow Table_Load's reads; the first field is Num.
T = {}

T["PR"] = ("iss", [(1, "Version", "1"), (2, "Tables", "28"), (3, "Rows", "3117")])

# Oasis_Tab 100-105: Oasis, Seed, then skills Cloud (auto taps/s), Waterhole (tap-heart multiplier),
# Rain (% tap hearts), Wind (% seed hearts). Skill times are short (seconds: the skill clock is the wall clock).
OASIS = [  # name, info (1 arg), init, inc, maxLv, costH, costG, costInc%, cool, oasisLv, run
    ("Oasis", "Hearts per tap +{0}", 1, 1, 9999, 10, 0, 10, 0, 1, 0),
    ("Seed", "Hearts per seed +{0}", 2, 2, 9999, 20, 0, 8, 0, 1, 0),
    ("Cloud", "Taps the oasis {0} times a second", 5, 1, 10, 0, 10, 0, 5, 5, 3),
    ("Waterhole", "Gives {0} taps of hearts at once", 10, 5, 10, 0, 10, 0, 5, 10, 1),
    ("Rain", "Hearts per tap +{0}% while it rains", 50, 10, 10, 0, 10, 0, 5, 15, 3),
    ("Wind", "Hearts per seed +{0}% while it blows", 50, 10, 10, 0, 10, 0, 5, 20, 3),
]
T["Oasis_Tab"] = ("isiiiiiiiiiiiiiii", [
    (100 + k, "ui/oasis_%d" % (100 + k), text(10000 + k, info), 0, 0, 0, init, inc, maxlv,
     costh, costg, costinc, costg, cool, lv, run, text(10100 + k, "About the %s." % name))
    for k, (name, info, init, inc, maxlv, costh, costg, costinc, cool, lv, run) in enumerate(OASIS)])
for k, o in enumerate(OASIS):
    text(100 + k, o[0])


def up_table(count, step, great_every):
    # Oasis level thresholds 1000.. contiguous; x2 boost each; every n-th is a "great" boost
    # (Type 2); the last row ends the list (Type 0).
    return [(1000 + i, step * (i + 1), 0 if i == count - 1 else (2 if (i + 1) % great_every == 0 else 1),
             200, "Up%d" % step) for i in range(count)]


T["Oasis_Up"] = ("iiiis", up_table(201, 25, 4))
T["Seed_Up"] = ("iiii", [(1100 + i, 25 * (i + 1), 1, 200) for i in range(200)])

QUESTS = ["Gather Dew", "Plant Palms", "Dig a Well", "Feed Camels", "Weave Baskets", "Build a Tent",
          "Trade Spices", "Guide Caravans", "Map the Dunes", "Raise a Temple"]
T["Quest_Tab"] = ("isissfsisii", [
    (200 + i, "ui/quest_%d" % (i + 1), 0, str(5 * 6 ** i), str(5 * 6 ** i), 3.0 * (i + 1),
     str(10 * 8 ** i), 10, str(500 * 8 ** i), 5 * (i + 1),
     text(10200 + i, "%s: a quest that pays hearts every %d seconds." % (q, 3 * (i + 1))))
    for i, q in enumerate(QUESTS)])
for i, q in enumerate(QUESTS):
    text(200 + i, q)
# Quest_Up: every 10 levels, alternately x2 speed (Type 1) and x2 hearts (Type 2).
T["Quest_Up"] = ("iiiii", [(2000 + i, 10 * (i + 1), 1 + i % 2, 200 * (1 - i % 2), 200 * (i % 2))
                           for i in range(200)])
T["Quest_All"] = ("iiiii", [(2100 + i, 10 * (i + 1), 2, 0, 200) for i in range(100)])

# Explore 300-303. Option: which heart sources fill the goal (6 taps, 9 quests, 7 all but quests, 8 all).
EXPLORE = [  # name, goal, reward pieces, run s, cool s, unlock oasis Lv, option, condition
    ("Dune Walk", 30, 5, 10, 5, 1, 6, "Hearts from taps"),
    ("Canyon Trail", 100, 10, 45, 15, 5, 9, "Hearts from quests"),
    ("Lost Ruins", 500, 15, 60, 20, 10, 7, "Hearts from anything but quests"),
    ("Star Valley", 2000, 20, 90, 30, 20, 8, "Hearts from anything"),
]
T["Explore"] = ("issiiiiiiiiiii", [
    (300 + k, "ui/explore_%d" % (k + 1), str(goal), 50, 0, pieces, run, cool, 10, 1, lv, opt,
     text(10300 + k, cond), text(10310 + k, "The %s expedition brings back hearts and pieces." % name))
    for k, (name, goal, pieces, run, cool, lv, opt, cond) in enumerate(EXPLORE)])
for k, e in enumerate(EXPLORE):
    text(300 + k, e[0])

# Artifact 400-419: effect = 5 + 1 per level (percent), paid in pieces (the first level 5, one
# expedition's pieces). Unlock: Logger event type reaching a count. 415-419 are hidden by the menu.
ARTIFACTS = [  # name, effect (1 arg), unlock event type, count
    ("Sun Stone", "Oasis level-up cost -{0}%", 1, 2), ("Dew Drop", "Hearts per tap +{0}%", 2, 30),
    ("Old Spade", "Seed level-up cost -{0}%", 3, 3), ("Green Sprout", "Hearts per seed +{0}%", 4, 1),
    ("Lucky Leaf", "Seed drop chance +{0}%", 5, 5), ("Camel Bell", "Quest hearts +{0}%", 6, 10),
    ("Trade Coin", "Quest level-up cost -{0}%", 7, 10), ("Old Map", "Expedition goal -{0}%", 8, 3),
    ("Compass", "Expedition rewards +{0}%", 9, 1), ("Flute", "Skill hearts +{0}%", 10, 10),
    ("Lantern", "Skill time +{0}%", 11, 5), ("Hourglass", "Cool time -{0}%", 12, 3),
    ("Moon Stone", "Artifact upgrade cost -{0}%", 13, 3), ("Rain Cup", "Rain hearts +{0}%", 14, 1),
    ("Star Shell", "Collection bonus +{0}%", 1, 50), ("Seed Pouch", "Seed saving +{0}%", 1, 100),
    ("Gem Pouch", "Expedition pieces +{0}", 1, 150), ("Feather", "Bonus +{0}%", 1, 200),
    ("Pearl", "Bonus +{0}%", 1, 250), ("Crown", "Bonus +{0}%", 1, 300),
]
UNLOCK = {1: "Reach oasis Lv {0}", 2: "Tap the oasis {0} times", 3: "Reach seed Lv {0}",
          4: "Use seeds {0} times", 5: "Find {0} seeds", 6: "Reach {0} quest levels in total",
          7: "Finish {0} quests", 8: "Reach {0} expedition levels in total",
          9: "Finish {0} expeditions", 10: "Play {0} notes", 11: "Tap {0} dialogs",
          12: "Collect {0} bonuses", 13: "Own {0} artifacts", 14: "Rebirth {0} times"}
T["Artifact"] = ("isiiffiiiiiiii", [
    (400 + k, "ui/artifact_%d" % (k + 1), text(10400 + k, info), 0, 5.0, 1.0, 20, 10, 10, 5, count,
     text(40030 + k, UNLOCK[etype] + " ({1}/{2})"), 0, etype)
    for k, (name, info, etype, count) in enumerate(ARTIFACTS)])
for k, a in enumerate(ARTIFACTS):
    text(400 + k, a[0])
T["Artifact_Bonus"] = ("iis", [(4000 + i, 5 * (i + 1), str(10 * (i + 1))) for i in range(300)])

HEART_SHOP = [  # name, info, price type (0 ad, 2 gem), gem price, option
    ("Free Hearts", "Watch a video for free hearts.", 0, 0, 0),
    ("Music Helper", "A music event shows up at once.", 2, 20, 10),
    ("Cool Pack", "Ends the skill cool times at once.", 2, 20, 50),
    ("Heart Booster", "Hearts x2 for a while.", 2, 10, 2),  # one video's gems (AD_GEM)
    ("Small Sandglass", "Time goes by 20% faster.", 2, 10, 20),
    ("Big Sandglass", "Time goes by 70% faster.", 2, 40, 70),
    ("Reward Reset", "Resets the quest rewards.", 2, 20, 0),
]
T["ShopHeart"] = ("isiiiii", [(500 + k, "ui/store_heart%02d" % (k + 1), text(10500 + k, info), pt, cost, opt, k + 1)
                             for k, (name, info, pt, cost, opt) in enumerate(HEART_SHOP)])
for k, h in enumerate(HEART_SHOP):
    text(500 + k, h[0])

GEM_SHOP = [  # name, gems, pieces, reward type, reward value, price $, non-consumable, product, tag, shown
    ("Free Gems", 10, 0, 0, 0, 0, 0, "", "", "y"),
    ("Gem Package", 500, 0, 0, 0, 4.99, 1, "gem_pkg", "ui/tag_hot", "y"),
    ("Piece Package", 0, 500, 0, 0, 4.99, 1, "piece_pkg", "", "y"),
    ("Heart Package", 0, 0, 3, 5000, 4.99, 1, "heart_pkg", "", "y"),
    ("100 Gems", 100, 0, 0, 0, 0.99, 0, "gem_100", "", "y"),
    ("600 Gems", 600, 0, 0, 0, 4.99, 0, "gem_600", "", "y"),
    ("1300 Gems", 1300, 0, 0, 0, 9.99, 0, "gem_1300", "", "y"),
    ("3500 Gems", 3500, 0, 0, 0, 19.99, 0, "gem_3500", "ui/tag_best", "y"),
    ("7500 Gems", 7500, 0, 0, 0, 39.99, 0, "gem_7500", "", "y"),
    ("20000 Gems", 20000, 0, 0, 0, 99.99, 0, "gem_20000", "", "y"),
    ("No Ads", 0, 0, 0, 0, 2.99, 1, "ads_off", "", "y"),
    ("Auto Tap", 0, 0, 0, 0, 4.99, 1, "auto_tap", "", "y"),
    ("Skip Ads 7 Days", 0, 0, 0, 0, 0.99, 0, "skip_ads_7", "", "y"),
    ("Skip Ads Forever", 0, 0, 0, 0, 9.99, 1, "skip_ads", "", "y"),
    ("Sponsor Video", 10, 0, 0, 0, 0, 0, "", "", "n"),
    ("Sponsor Video x2", 20, 0, 0, 0, 0, 0, "", "", "n"),
    ("Sponsor Video x3", 30, 0, 0, 0, 0, 0, "", "", "n"),
    ("Collection Repair", 0, 0, 0, 0, 0, 0, "", "", "n"),
    ("Auto Tap Repair", 0, 0, 0, 0, 0, 0, "", "", "n"),
    ("Offer Wall", 0, 0, 0, 0, 0, 0, "", "", "y"),
    ("Unicorn", 0, 0, 0, 0, 2.99, 1, "unicorn", "", "y"),
    ("Acrobat Cat", 0, 0, 0, 0, 4.99, 1, "acrobat_cat", "", "y"),
]
T["ShopGem"] = ("isiiiiifissssi", [
    (600 + k, "ui/store_gem%02d" % (k + 1),
     text(10600 + k, "Get %d gems." % gems if gems else "Get %d pieces." % pieces if pieces else
          "Get %d hearts." % rvalue if rvalue else name + "."),
     gems, pieces, rtype, rvalue, cost, nc, pid, pid, tag, use, k + 1)
    for k, (name, gems, pieces, rtype, rvalue, cost, nc, pid, tag, use) in enumerate(GEM_SHOP)])
for k, g in enumerate(GEM_SHOP):
    text(600 + k, g[0])

# Achieve 700-749: ten groups of five steps (taps 705-709, seed uses 710-714,
# expeditions 725-729, artifacts owned 745-749).
ACH_BASE = [10, 10, 1, 10, 5, 1, 10, 5, 1, 1]
T["Achieve"] = ("isiiii", [(700 + i, "ui/achieve_%d" % (i // 5 + 1), 0, 0,
                            (1, 3, 5, 10, 15)[i % 5] if i >= 45 else ACH_BASE[i // 5] * (1, 5, 10, 50, 100)[i % 5],
                            10 * (i % 5 + 1)) for i in range(50)])

# Music_Lv: oasis levels that open notes 4..8 and the weathers.
T["Music_Lv"] = ("iii", [(7000 + i, max(1, 10 * i), i) for i in range(6)])
# BGM 800-809, each titled by its own text id (Popup_MusicList); a new game plays the first row
# (BG_MUSIC gives the first row for the 0 it starts with).
T["BGM"] = ("issiis", [(n, "Sound/bgm%d" % (n % 800), "Oasis Tune %d" % (n % 800 + 1), 0, 0, "")
                       for n in range(800, 810)])
for n in range(800, 810):
    text(n, "Oasis Tune %d" % (n - 799))
# MusicCode 8000-8184: note letters, the keys Note_A..Note_H (GameScene.GetNoteName 1-8); the first ten use only
# the three notes open from the start.
T["MusicCode"] = ("isi", [(8000 + i, "".join("ABCDEFGH"[(i + j) % (3 if i < 10 else 8)]
                                             for j in range(4 + i % 5)), 0 if i < 10 else 1)
                          for i in range(185)])
T["Dialog"] = ("ii", [(9000 + i, text(16000 + i, "Dialog line %d." % (i + 1))) for i in range(229)])
T["Dialog_Ad"] = ("ii", [(9100 + i, text(16300 + i, "Watch a video for a gift %d." % (i + 1))) for i in range(12)])

# Tutorial 100001-100020, one step after another. Triggers (ActTutoMgr.eTRIGGER): 1 oasis level,
# 3 hearts held, 4 quest level, 5 quest reward, 6 tap a music bubble, 7 play its tune, 8 seconds, 9 seed use,
# 11 tap a dialog bubble (value: its Dialog line), 12/13 buy/place animal, 14 press note n, 15/16 open/close missions. Texts of triggers 1, 3 and 4 take two arguments. A reward is gems, or
# (price type, value): (8, 611) is the auto-tap contract of gem shop row 611, shown in Popup_Login2.
TUTORIAL = [  # trigger, value, shown goal, quest level, reward, focus, text
    (3, 10, 0, 0, 0, "", "Tap the oasis to gather hearts. {0}/{1}"),
    (1, 2, 0, 0, 0, "", "Level up the oasis to Lv {0}. (now Lv {1})"),
    (3, 30, 0, 0, 0, "", "Gather more hearts. {0}/{1}"),
    (1, 3, 0, 0, (8, 611), "", "Level up the oasis to Lv {0}. (now Lv {1})"),
    (4, 200, 10, 1, 0, "", "Start the first quest. Hearts {0}/{1}"),
    (5, 200, 0, 0, 0, "", "Collect the quest reward."),
    (8, 3, 0, 0, 0, "StaticPanel/RightFolder/Seed", "Seeds drop while you tap."),
    (9, 0, 0, 0, 5, "", "Tap the seed button to start a seed festival."),
    (15, 0, 0, 0, 0, "", "Open the missions."),
    (16, 0, 0, 0, 0, "", "Missions give gems. Close the window to go on."),
    (12, 1001, 0, 0, 0, "", "Open the collection and buy an animal."),
    (13, 1001, 0, 0, 5, "", "Place the animal on your oasis."),
    (1, 5, 0, 0, 0, "", "Level up the oasis to Lv {0}. (now Lv {1})"),
    (4, 201, 80, 1, 0, "", "Start the second quest. Hearts {0}/{1}"),
    (5, 201, 0, 0, 0, "", "Collect the quest reward."),
    (14, 1, 0, 0, 5, "", "Press the first note."),
    (11, 9000, 0, 0, 0, "", "Someone is talking. Tap the bubble."),
    (6, 0, 0, 0, 0, "", "A music bubble! Tap it to see its tune."),
    (7, 0, 0, 0, 0, "", "Play the tune on the notes."),
    (8, 3, 0, 0, 5, "", "Well done! Enjoy your oasis."),
]
T["Tutorial"] = ("iiiiiiiiiiiiis", [
    (100001 + i, 100002 + i if i < 19 else 0, 0, 0, 0, 0, tri, val, shown, qlv, text(13001 + i, msg),
     *(gems if isinstance(gems, tuple) else (2 if gems else 0, gems)), focus)
    for i, (tri, val, shown, qlv, gems, focus, msg) in enumerate(TUTORIAL)])

# Land 900-903. Service: 1 offered, 2 coming later, 0 hidden (903 is only ever given).
LANDS = [("Palm Oasis", 0, 1, 0), ("Rose Oasis", 100, 1, 1), ("Snow Oasis", 300, 2, 0), ("Gift Oasis", 0, 0, 1)]
T["Land"] = ("isiisiiii", [(900 + k, "ui/land_%d" % (900 + k), price, 2, "Land%d" % (900 + k), k + 1, service, 0, up)
                           for k, (name, price, service, up) in enumerate(LANDS)])
for k, l in enumerate(LANDS):
    text(900 + k, l[0])
T["Oasis_Up1"] = ("iiiis", up_table(160, 20, 5))

# Animal 1001-1048: 24 land (TypeID 0) then 24 air (TypeID 1), six groups of four each.
# Price by position in the group: hearts, pieces, gems, hearts. Group 1 is open from the start;
# the others open on a Logger event count (group 6: heart boosters on land, buying Rose Oasis in the air).
# All land animals share one model (Prefabs/Animals/LandAnimal), all air animals another.
ANIMALS = ["Fox", "Camel", "Lizard", "Gazelle", "Hare", "Hedgehog", "Tortoise", "Meerkat",
           "Jackal", "Oryx", "Lynx", "Scorpion"]
OPEN = [(0, 0), (1, 5), (2, 50), (3, 5), (9, 1), (22, 1)]  # event type, value step
HINT = {0: "Open from the start.", 1: "Reach oasis Lv %d.", 2: "Tap the oasis %d times.",
        3: "Reach seed Lv %d.", 9: "Finish %d expeditions.", 22: "Use heart boosters. {0}",
        15: "Buy the Rose Oasis."}
animal_rows = []
for i in range(48):
    tab, k = divmod(i, 24)
    group, pos = divmod(k, 4)
    etype, step = OPEN[group]
    if tab == 1 and group == 5:
        etype, step = 15, 0
    value = 901 if etype == 15 else step * (pos + 1)
    ptype, price = [(3, 100 * (k + 1) ** 2), (1, 10 * (group + 1)), (2, 20 * (group + 1)), (3, 100 * (k + 1) ** 2)][pos]
    hint = HINT[etype] % value if "%d" in HINT[etype] else HINT[etype]
    opened = "Heart boosters brought a new animal!{0}" if etype == 22 else "A new animal has joined your oasis."
    animal_rows.append((1001 + i, tab, group + 1, pos + 1, ptype, str(price), etype, value, 0, 0,
                        text(11001 + i, hint), text(11100 + (etype == 22), opened), 100 * (group + 1),
                        1.0, "Animals/%sAnimal" % ["Land", "Air"][tab], "ui/animal_%d" % (1001 + i)))
    text(1001 + i, "%s %s" % (["Sand", "Sky"][tab], ANIMALS[k % 12]) + ("" if k < 12 else " II"))
T["Animal"] = ("iiiiisiiiiiiifss", animal_rows)

# Daily_Reward: LoopType 0 (5 days, pieces), 1 (7-day loop, gems; day 7 an animal, else gems),
# 2 (14 days in a row, hearts; every 7th day gems).
ICON = {1: "ui/ico_piece", 2: "ui/ico_gem", 3: "ui/ico_heart", 5: "ui/animal_1012"}
reward_rows = []
for loop, days in ((0, 5), (1, 7), (2, 14)):
    for d in range(1, days + 1):
        rewards = {0: [(1, 5 * d)], 1: [(5, 1012), (2, 100)] if d == 7 else [(2, 10 * d)],
                   2: [(2, 50)] if d % 7 == 0 else [(3, 100 * d)]}[loop]
        rewards += [(0, 0)] * (3 - len(rewards))
        n = len(reward_rows)
        reward_rows.append((5001 + n, text(15001 + n, "Day %d reward" % d), 1, loop, 0, 0,
                            rewards[0][0], str(rewards[0][1]), rewards[1][0], str(rewards[1][1]),
                            rewards[2][0], str(rewards[2][1]), *(ICON.get(t, "") for t, v in rewards),
                            "2020-01-01 00:00:00", "2099-12-31 23:59:59", ICON[rewards[0][0]]))
T["Daily_Reward"] = ("iiiiiiisisisssssss", reward_rows)

# Notice 500001-500005 (Popup_Event.BUTTON_TYPE: 0 close, 2 quest menu, 7 land collection,
# 9 select land, 12 gem gift).
NOTICES = [("Welcome", "OK", 0, ""), ("Gift", "GET", 12, "50"), ("Quests", "GO", 2, ""),
           ("Lands", "GO", 9, ""), ("Animals", "GO", 7, "0")]
T["Notice"] = ("iiiisiiissss", [
    (500001 + k, text(14001 + k, tab), text(14011 + k, ok), action, value, k + 1, 0, 0, "",
     "2020-01-01 00:00:00", "2099-12-31 23:59:59", "Prefabs/Notice/Notice%d" % (500001 + k))
    for k, (tab, ok, action, value) in enumerate(NOTICES)])

# Daily_Mission: seven groups (group 1 always picked). Level -1 rows are the install-day set,
# Level 1 rows the later days. Progress counts Logger events of TypeID.
DAILY = {25: "Finish {0} daily missions", 5: "Find {0} seeds", 43: "Visit the shop {0} times",
         3: "Level up the seed {0} times", 39: "Change the music {0} times", 26: "Use Cloud {0} times",
         40: "Open the camera {0} times", 27: "Use Waterhole {0} times", 28: "Turn to night {0} times"}
DAILY_SETS = {-1: [(25, 1), (5, 3), (43, 1), (3, 2), (39, 1), (26, 1), (40, 1)],
              1: [(25, 1), (5, 3), (43, 1), (3, 2), (27, 1), (26, 1), (28, 1)]}
T["Daily_Mission"] = ("iiiiiiiiii", [
    (6001 + n, text(12000 + etype, DAILY[etype]), group + 1,
     text(12100 + etype, DAILY[etype].replace("{0}", "a few") + " today."), level, base * (r + 1),
     1 if group == 3 else 2, 5 * (r + 1), etype, 1)
    for n, (level, group, r, etype, base) in enumerate(
        (lv, g, r, t, b) for lv in (-1, 1) for g, (t, b) in enumerate(DAILY_SETS[lv]) for r in range(3))])

# Guide_Mission: eight chains of twenty steps; progress is the absolute counter of TypeID.
GUIDE_M = [(1, 5, "Reach oasis Lv {0}"), (2, 50, "Tap the oasis {0} times"), (3, 2, "Reach seed Lv {0}"),
           (4, 1, "Use seeds {0} times"), (5, 5, "Find {0} seeds"), (6, 5, "Reach {0} quest levels in total"),
           (9, 1, "Finish {0} expeditions"), (8, 1, "Reach {0} expedition levels in total")]
T["Guide_Mission"] = ("iiiiiiiii", [
    (6101 + 20 * g + s, text(12200 + etype, msg), g + 1, s + 1, base * (s + 1), 2, 5 + 5 * (s // 5),
     etype, 1)
    for g, (etype, base, msg) in enumerate(GUIDE_M) for s in range(20)])

# Fortune: one row; its lines fill Multilingual up to the fixed row count of 1086.
text(14100, "Today's fortune")
lines = 1086 - len(TEXT)
for i in range(lines):
    text(14101 + i, "Fortune %d: something good is on its way." % (i + 1))
T["Fortune"] = ("iiiii", [(1, 14100, 0, 14101, 14100 + lines)])

for tid, s in TEXT.items():
    assert not re.sub(r"\{\d\}", "", s).count("{") and "}" not in re.sub(r"\{\d\}", "", s), tid
T["Multilingual"] = ("i" + "s" * 15, [(tid,) + tuple(LOCAL.get(tid, {}).get(c, TEXT[tid]) for c in range(15))
                                      for tid in sorted(TEXT)])

# ---------------------------------------------------------------- write
ORDER = [("PR", 3), ("Multilingual", 1086), ("Oasis_Tab", 6), ("Oasis_Up", 201), ("Seed_Up", 200),
         ("Quest_Tab", 10), ("Quest_Up", 200), ("Quest_All", 100), ("Explore", 4), ("Artifact", 20),
         ("Artifact_Bonus", 300), ("ShopHeart", 7), ("ShopGem", 22), ("Achieve", 50), ("Music_Lv", 6),
         ("BGM", 10), ("MusicCode", 185), ("Dialog", 229), ("Dialog_Ad", 12), ("Tutorial", 20),
         ("Land", 4), ("Oasis_Up1", 160), ("Animal", 48), ("Daily_Reward", 26), ("Fortune", 1),
         ("Notice", 5), ("Daily_Mission", 42), ("Guide_Mission", 160)]


def encode(kind, v):
    if kind == "i":
        return struct.pack("<i", v)
    if kind == "f":
        return struct.pack("<f", v)
    b = v.encode("utf-8")
    n, out = len(b), bytearray()
    while n >= 0x80:
        out.append(n & 0x7F | 0x80)
        n >>= 7
    out.append(n)
    return bytes(out) + b


out = bytearray()
for name, count in ORDER:
    types, rows = T[name]
    assert len(rows) == count, (name, len(rows))
    assert len({r[0] for r in rows}) == count, name
    for row in rows:
        assert len(row) == len(types), (name, row)
        for kind, v in zip(types, row):
            assert isinstance(v, str) == (kind == "s") and (kind != "i" or isinstance(v, int)), (name, row)
            out += encode(kind, v)

os.makedirs(os.path.dirname(OUT), exist_ok=True)
with open(OUT, "wb") as f:
    f.write(out)
print("%s: %d tables, %d rows, %d bytes" % (OUT, len(ORDER), sum(c for _, c in ORDER), len(out)))
