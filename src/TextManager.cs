/*
 * Turns text keys into the loaded language's text. A flat table holds three cells per row (key,
 * English, Russian). LoadLanguage copies one column into a dictionary and skips null cells, and
 * GetString looks keys up in that dictionary. Until LoadLanguage has run the dictionary is empty,
 * so every key comes back unchanged, Russian ones included.
 */
using System.Collections.Generic;

/// <summary>
/// The game's texts by key in the loaded language ("english" or "russian"). A key with no text
/// in that language comes back as it is, so keys written as English text need no English entry.
/// </summary>
public static class TextManager
{
	// key, English (null: the key itself), Russian
	private static readonly string[] table = {
		"DURAK", null, "ДУРАК",
		"Durak", null, "Дурак",
		"SINGLE GAME", null, "ОДИНОЧНАЯ ИГРА",
		"MULTIPLAYER", null, "МУЛЬТИПЛЕЕР",
		"PROFILE", null, "ПРОФИЛЬ",
		"SHOP", null, "МАГАЗИН",
		"DAILY BONUS", null, "ЕЖЕДНЕВНЫЙ БОНУС",
		"YOUR MAIL", null, "ВАША ПОЧТА",
		"MAIL", null, "ПОЧТА",
		"PLAY WITH FRIENDS", null, "ИГРА С ДРУЗЬЯМИ",
		"FRIENDS", null, "ДРУЗЬЯ",
		"PLAY", null, "ИГРАТЬ",
		"CREATE", null, "СОЗДАТЬ",
		"CREATE GAME", null, "СОЗДАТЬ ИГРУ",
		"FILTERS", null, "ФИЛЬТРЫ",
		"APPLY", null, "ПРИМЕНИТЬ",
		"SAVE FILTERS", null, "СОХРАНИТЬ ФИЛЬТРЫ",
		"PASSWORD", null, "ПАРОЛЬ",
		"ENTER PASSWORD", null, "ВВЕДИТЕ ПАРОЛЬ",
		"PRIVATE GAME", null, "ЗАКРЫТАЯ ИГРА",
		"PRIVATE GAMES", null, "ЗАКРЫТЫЕ ИГРЫ",
		"OPEN GAMES", null, "ОТКРЫТЫЕ ИГРЫ",
		"THROW-IN", null, "ПОДКИДНОЙ",
		"TRANSFERABLE", null, "ПЕРЕВОДНОЙ",
		"BUY", null, "КУПИТЬ",
		"TAKE", null, "ВЗЯТЬ",
		"FREE", null, "БЕСПЛАТНО",
		"COINS", null, "МОНЕТЫ",
		"SELECTED", null, "ВЫБРАНО",
		"SOUND", null, "ЗВУК",
		"ON", null, "ВКЛ",
		"OFF", null, "ВЫКЛ",
		"DRAW", null, "НИЧЬЯ",
		"MOVE", null, "ХОД",
		"PASS/TAKE", null, "БИТО/ВЗЯТЬ",
		"STATISTICS", null, "СТАТИСТИКА",
		"FEEDBACK", null, "ОБРАТНАЯ СВЯЗЬ",
		"SUBJECT", null, "ТЕМА",
		"MESSAGES", null, "СООБЩЕНИЯ",
		"DECKS", null, "КОЛОДЫ",
		"BACKGROUNDS", null, "ФОНЫ",
		"DAY", null, "ДЕНЬ",
		"YOU GET", null, "ВЫ ПОЛУЧАЕТЕ",
		"GAME OVER!", null, "ИГРА ОКОНЧЕНА!",
		"GAME MENU", null, "МЕНЮ ИГРЫ",
		"CONGRATULATIONS!", null, "ПОЗДРАВЛЯЕМ!",
		"INVITE FRIENDS", null, "ПРИГЛАСИТЬ ДРУЗЕЙ",
		"INVITE FRIEND...", null, "ПРИГЛАСИТЬ ДРУГА...",
		"WAITING PLAYER...", null, "ОЖИДАНИЕ ИГРОКА...",
		"PLAYERS ", null, "ИГРОКИ ",
		"CONNECTING TO SERVER...", null, "ПОДКЛЮЧЕНИЕ К СЕРВЕРУ...",
		"INTERNET CONNECTION ERROR", null, "НЕТ ПОДКЛЮЧЕНИЯ К ИНТЕРНЕТУ",
		"OOPS, SOMETHING WENT WRONG! PLEASE, TRY AGAIN.", null, "ЧТО-ТО ПОШЛО НЕ ТАК! ПОПРОБУЙТЕ ЕЩЁ РАЗ.",
		"COOL! TIME TO COLLECT YOUR DAILY BONUS!", null, "ПОРА ЗАБРАТЬ ЕЖЕДНЕВНЫЙ БОНУС!",
		"TAP ON THE PLAYER'S HAND TO INVITE YOUR FRIEND TO PLAY", null, "НАЖМИТЕ НА РУКУ ИГРОКА, ЧТОБЫ ПРИГЛАСИТЬ ДРУГА",
		"DO YOU WANT TO CREATE GAME WITH NEW PARAMETERS OR CONTINUE CURRENT GAME?", null, "СОЗДАТЬ ИГРУ С НОВЫМИ ПАРАМЕТРАМИ ИЛИ ПРОДОЛЖИТЬ ТЕКУЩУЮ?",
		"newgame_or_continue_header", "NEW GAME OR CONTINUE?", "НОВАЯ ИГРА ИЛИ ПРОДОЛЖИТЬ?",
		"COINS_HEADER", "COINS", "МОНЕТЫ",
		"TICKETS_HEADER", "TICKETS", "БИЛЕТЫ",
		"MESSAGES_HEADER", "MESSAGES", "СООБЩЕНИЯ",
		"SettingsHeader", "SETTINGS", "НАСТРОЙКИ",
		"SuggestionsLabel", "Suggestions", "Предложения",
		"ThrowinModeLabel", "Throw in", "Подкидывают",
		"throwinBtnText", "Throw-in", "Подкидной",
		"transferableBtnText", "Transferable", "Переводной",
		"allBtnText", "All", "Все",
		"neighborBtnText", "Neighbours", "Соседи",
		"count_players", "players", "игрока",
		"count_cards_36", "cards", "карт",
		"count_cards_52", "cards", "карты",
		"count_cards_54", "cards", "карты",
		"getFreeCoinsText", "Get free coins", "Получить монеты бесплатно",
		"GetDropHeaderText", "Drop", "Сброс",
		"GetOpponentCardsHeaderText", "Opponent's cards", "Карты соперника",
		"profile_rules", "RULES", "ПРАВИЛА",
		"profile_leaderboard", "LEADERBOARD", "РЕЙТИНГ",
		"Stats", "Statistics", "Статистика",
		"Scores", "Scores", "Очки",
		"white_flag_msg", "Surrender this game?", "Сдаться?",
		"game_restart_msg", "Start a new game?", "Начать новую игру?",
		"waiting_players_mes1", "Waiting for players", "Ожидание игроков",
		"waiting_players_mes2", "Waiting for the players to get ready", "Ожидание готовности игроков",
		"friend_invitation_mes1", "The invitation has been sent", "Приглашение отправлено",
		"friend_invitation_mes2", "This player is already your friend", "Этот игрок уже ваш друг",
		"friend_invitation_mes3", "Add this player to your friends?", "Добавить игрока в друзья?",
		"publics_mes_1", "Join our community", "Вступайте в нашу группу",
		"publics_mes_2", "Join our VK group?", "Вступить в нашу группу ВКонтакте?",
		"account_mes_1", "Sign in to keep your progress", "Войдите, чтобы сохранить прогресс",
		"account_mes_2", "Sign in failed", "Не удалось войти",
		"account_mes_3", "You are signed in", "Вход выполнен",
		"account_mes_4", "Sign in to share", "Войдите, чтобы поделиться",
		"account_mes_5", "Shared", "Опубликовано",
		"account_mes_6", "Sign out of this account?", "Выйти из аккаунта?",
		"system_alert_friends_0", "Friend removed", "Друг удалён",
		"system_alert_friends_2", "Player unblocked", "Игрок разблокирован",
		"system_alert_friends_3", "Friends list updated", "Список друзей обновлён",
		"system_alert_friends_4", "Friends added:", "Добавлено",
		"system_alert_friends_5", "", "друзей",
		"system_alert_friends_6", "", "друг",
		"system_alert_friends_7", "Server error, try again later", "Ошибка сервера, попробуйте позже",
		"system_alert_mail_0", "Friend request rejected", "Заявка в друзья отклонена",
		"system_alert_mail_1", "Friend request accepted", "Заявка в друзья принята",
		"system_alert_mail_2", "Player blocked", "Игрок заблокирован",
		"system_alert_mail_3", "Friend request cancelled", "Заявка в друзья отменена",
		"system_alert_mail_4", "Mail updated", "Почта обновлена",
		"system_alert_feedback_ok", "Thank you! Your message has been sent", "Спасибо! Сообщение отправлено",
		"system_alert_feedback_fail", "The message could not be sent", "Не удалось отправить сообщение",
		"system_alert_room_connect_0", "The game no longer exists", "Игра больше не существует",
		"system_alert_room_connect_1", "The game is full", "Игра заполнена",
		"system_alert_room_connect_2", "The game has already started", "Игра уже началась",
		"HeaderMedalsRewardPart1", "Reward for the", "Награда за",
		"HeaderMedalsRewardPart2", " daily,", " ежедневный,",
		"HeaderMedalsRewardPart3", " weekly,", " еженедельный,",
		"HeaderMedalsRewardPart4", " monthly,", " ежемесячный,",
		"HeaderMedalsRewardPart5", " leaderboards!", " рейтинги!",
		"HeaderMedalsRewardPart6", " leaderboard!", " рейтинг!",
		"HEADER1", "Durak", "Дурак",
		"CONTENT1", "Get rid of all your cards. The last player left holding cards is the durak (fool).", "Избавьтесь от всех карт. Кто остался с картами последним, тот дурак.",
		"HEADER2", "Deal", "Раздача",
		"CONTENT2", "Each player gets six cards; the next card is turned up and its suit is trumps.", "Каждому сдаётся по шесть карт; следующая карта открывается, её масть — козырь.",
		"HEADER3", "Play", "Ход игры",
		"HEADER4", "Attack", "Атака",
		"CONTENT4", "The attacker lays a card; the others may throw in cards of the ranks already on the table.", "Атакующий кладёт карту; остальные могут подкидывать карты тех же достоинств, что на столе.",
		"HEADER5", "Defence", "Защита",
		"CONTENT5", "Beat each card with a higher card of its suit or with a trump, or take all the cards.", "Бейте каждую карту старшей картой той же масти или козырем, либо возьмите все карты.",
		"HEADER6", "Transferable", "Переводной",
		"CONTENT6", "The defender may pass the attack on by laying a card of the same rank.", "Защищающийся может перевести атаку, положив карту того же достоинства.",
		"HEADER7", "End of turn", "Конец хода",
		"CONTENT7", "Beaten cards go to the discard pile and everybody draws up to six cards.", "Отбитые карты уходят в сброс, все добирают до шести карт.",
		"CONTENT8", "The player who beat off attacks next; a player who took the cards loses the turn.", "Отбившийся ходит следующим; взявший карты пропускает ход."
	};

	/// <summary>
	/// Replaced as a whole by each LoadLanguage call. It starts empty, so before any load GetString
	/// returns every key as it is.
	/// </summary>
	private static Dictionary<string, string> texts = new Dictionary<string, string>();

	/// <summary>
	/// "russian" loads Russian; any other name loads English.
	/// </summary>
	public static void LoadLanguage(string language)
	{
		// The test is exact and case-sensitive: "Russian", "RU" or null all pick column 1,
		// English, and a null name is compared without throwing.
		int column = language == "russian" ? 2 : 1;
		// A new dictionary on each load, not the old one amended. Rows whose English cell is null
		// are skipped, so after a switch from Russian to English an amended dictionary would still
		// hold the Russian text for keys such as "DURAK".
		texts = new Dictionary<string, string>();
		// Steps one row of three cells at a time, so the table's length must stay a multiple of
		// three; a short last row would read past the end and throw IndexOutOfRangeException.
		// Example: i = 3 is the row "Durak", null, "Дурак", and for Russian table[3 + 2] is
		// "Дурак".
		for (int i = 0; i < table.Length; i += 3) {
			// Only null is skipped. An empty cell, such as the English one of
			// "system_alert_friends_5", is stored, so with English loaded that key gives "" and
			// not the key.
			if (table[i + column] != null) {
				// The indexer, not Add, so a key that appears in two rows keeps the later row's
				// text instead of throwing.
				texts[table[i]] = table[i + column];
			}
		}
	}

	/// <summary>
	/// Reads only the dictionary the last LoadLanguage built; there is no fallback to the other
	/// language's text.
	/// </summary>
	public static string GetString(string key)
	{
		string text;
		// The null test comes first because Dictionary.TryGetValue throws ArgumentNullException on
		// a null key; a null key therefore comes back as null. Example: with English loaded,
		// "COINS_HEADER" gives "COINS", while "DURAK" has no English entry and comes back as
		// "DURAK".
		if (key != null && texts.TryGetValue(key, out text)) {
			return text;
		}
		// Also reached for a key that is in neither column, so a misspelt key shows up on screen
		// as itself instead of failing.
		return key;
	}
}
