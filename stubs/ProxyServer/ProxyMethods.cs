// Stand-in of the health plan's SOAP proxy server, for running and testing the app on this machine.
// One handler per methodName the app sends. Each parses the parameter string the way its view model
// builds it (fields joined by "<&&>", or a JSON object) and answers in the shape its caller reads:
// a WebServiceResponse (Json.Ok / Json.Fail), a plain JSON list, a DataTable-style list of flat rows,
// or base64 PDF text. All changes are kept in memory only.
using System.Net.Mail;
using System.Text.Json.Nodes;
using static Json;

/// <summary>
/// Each handler reads and changes the Store's JSON rows in place; nothing is written back to the
/// data file, so changes last only while the process runs.
/// </summary>
class ProxyMethods(Store db)
{
    /// <summary>
    /// Fields splits parameter strings on this, so "a&lt;&amp;&amp;&gt;b&lt;&amp;&amp;&gt;" gives
    /// three fields, the last one empty.
    /// </summary>
    const string Sep = "<&&>";
    /// <summary>
    /// Public strips these fields from a user before it goes into a reply, so replies never carry
    /// the password, the secret answers or the reset token.
    /// </summary>
    static readonly string[] Hidden = { "password", "answer1", "answer2", "resetToken" };
    /// <summary>
    /// Keys accepted by Certificate, each mapped to the title printed on the PDF; keys 3 and 8 get
    /// extra checks there.
    /// </summary>
    static readonly Dictionary<int, string> Certificates = new()
    {
        [1] = "Cubierta Provisional", [2] = "Estudiante", [3] = "Maternidad", [4] = "Visión", [8] = "Cubierta Especial"
    };

    /// <summary>
    /// Picks the handler by methodName and returns its reply text; an unknown name throws
    /// ProxyFault, which ProxyServer sends back with faultcode soap:Client.
    /// </summary>
    public string Run(string method, string p)
    {
        // Requests can arrive at the same time, and handlers read and then change shared rows
        // (NextId then Add, or a check followed by an update), so every call runs under one lock
        // on the store.
        lock (db)
            return method switch
            {
                "EntryEmail" => EntryEmail(p),
                "EntryFingerprint" => EntryFingerprint(p),
                "Promo" => Ok(db.Rows("promotions").Where(ActivePromo)),
                "getQuestions" => Ok(db.Rows("questions")),
                "RegEmail" => RegEmail(p),
                "ForgotJson" => Forgot(p, "Se le envió un correo electrónico para restablecer su contraseña."),
                "ForgotUserJson" => Forgot(p, "Se le envió un correo electrónico con su nombre de usuario."),
                "AppNews" => Ok(db.Rows("news").Where(n => B(n, "showit") && !B(n, "isDeleted"))),
                "getProvJSON" => Ok(db.Rows("specialties")),
                "getProvInfoByNameRESTJSON" => SearchProviders(p),
                "FavProv" => Favorites(p),
                "InsProv" => AddFavorite(p),
                "DelProv" => DeleteFavorite(p),
                "coordJSON" => Facilities(p),
                "GetCustomerServiceForm" => Ok(db.Rows("contactForm")),
                "subinfo" => SubInfo(p),
                "NewContact" => NewContact(p),
                "SearchPAs" => SearchPAs(p),
                "InsertPA" => InsertPA(p),
                "MembUtil" => Utilization(p),
                "VirtualCard" => VirtualCard(p),
                "CertificateByte" => Certificate(p),
                "RepUtil" => UtilizationReport(p),
                "ChangeEmail" => ChangeEmail(p),
                "ChangePswd" => ChangePassword(p),
                "ChangeQstns" => ChangeQuestions(p),
                "ChangeDemo" => ChangeDemo(p),
                _ => throw new ProxyFault($"Unknown methodName '{method}'.")
            };
    }

    /// <summary>
    /// A null parameter string becomes one empty field, so f[0] always exists.
    /// </summary>
    static string[] Fields(string p) => (p ?? "").Split(Sep);

    // ---- accounts -------------------------------------------------------------------------------

    JsonObject UserByName(string name) => db.Rows("users").FirstOrDefault(u => Same(S(u, "username"), name));
    /// <summary>
    /// Compares idkey as a number through L, so a missing or non-numeric idkey reads as 0; callers
    /// pass 0 for a bad id and then match only such a row.
    /// </summary>
    JsonObject UserById(long id) => db.Rows("users").FirstOrDefault(u => L(u, "idkey") == id);
    /// <summary>
    /// Deep copy without the Hidden fields; the stored row keeps them.
    /// </summary>
    static JsonObject Public(JsonObject user) => Copy(user, Hidden);

    /// <summary>
    /// Both sign-in paths end here: a locked account is refused before an unconfirmed one, and only
    /// a successful sign-in stamps lastLoginMobileApp on the stored row.
    /// </summary>
    string SignIn(JsonObject u)
    {
        if (B(u, "isLock")) return Fail("Su cuenta está bloqueada. Favor comunicarse con Servicio al Cliente.");
        if (!B(u, "accountconfirm")) return Fail("Su cuenta no ha sido confirmada. Favor verificar su correo electrónico.");
        u["lastLoginMobileApp"] = Now();
        return Ok(Public(u), "Bienvenido");
    }

    // username or email <&&> password <&&> ip
    string EntryEmail(string p)
    {
        var f = Fields(p);
        if (f.Length < 2 || Blank(f[0]) || Blank(f[1])) return Fail("Favor llenar todos los campos.");
        // The first field may be a username or an email, both compared trimmed and
        // case-insensitively, while the password must match exactly.
        var u = db.Rows("users").FirstOrDefault(x => Same(S(x, "username"), f[0]) || Same(S(x, "email"), f[0]));
        // An unknown user and a wrong password give the same message.
        return u == null || S(u, "password") != f[1] ? Fail("Usuario o contraseña incorrecta.") : SignIn(u);
    }

    // username <&&> ip, after the device's fingerprint check
    string EntryFingerprint(string p)
    {
        // No password is checked here; the username alone picks the account, and SignIn's lock and
        // confirmation checks still apply.
        var u = UserByName(Fields(p)[0]);
        return u == null ? Fail("El usuario no existe en nuestro sistema.") : SignIn(u);
    }

    /// <summary>
    /// Returns the first rule the password breaks, or null if it passes them all: "abcdefgh" fails
    /// the digit rule, "abcdefg1" fails the upper-case rule, and "Abcdefg1" passes.
    /// </summary>
    static string PasswordProblem(string pw) =>
        pw == null || pw.Length < 8 ? "La contraseña debe ser de por lo menos ocho caracteres."
        : !pw.Any(char.IsDigit) ? "La contraseña debe contener un digito."
        : !pw.Any(char.IsLower) ? "La contraseña debe contener una letra minúscula."
        : !pw.Any(char.IsUpper) ? "La contraseña debe contener una letra mayúscula." : null;

    static bool IsEmail(string e)
    {
        try { return !Blank(e) && new MailAddress(e).Address == e; } catch (FormatException) { return false; }
    }

    /// <summary>
    /// The two ids must differ, and each must equal the idkey text of a row in questions; the
    /// comparison is exact, so " 2" does not match "2".
    /// </summary>
    bool QuestionsOk(string q1, string q2) =>
        q1 != q2 && new[] { q1, q2 }.All(q => db.Rows("questions").Any(x => S(x, "idkey") == q));

    // the JSON of the User the sign-up form fills (memberid "FM" + contract + "01", dob MM/dd/yyyy)
    string RegEmail(string p)
    {
        // Parse gives null for malformed JSON or for JSON that is not an object.
        var n = Parse(p);
        if (n == null) return Fail("Solicitud inválida.");
        string[] required = { "username", "email", "password", "memberid", "lastFourSSN", "dob", "answer1", "answer2" };
        // question1 and question2 need only be present here; QuestionsOk checks their ids later.
        if (required.Any(k => Blank(S(n, k))) || S(n, "question1") == null || S(n, "question2") == null)
            return Fail("Favor llenar todos los campos.");
        // The id is trimmed and upper-cased before the lookup and stored in that form; only an id
        // ending in "01" may register.
        var memberId = S(n, "memberid").Trim().ToUpperInvariant();
        var m = Member(memberId);
        if (m == null || !memberId.EndsWith("01")) return Fail("El número de contrato no existe en nuestro sistema.");
        // Keeps only the digits, so an ss written with dashes still ends in the same four digits.
        var ssn = new string((S(m, "ss") ?? "").Where(char.IsDigit).ToArray());
        // The last four digits and the date of birth must both match the member row; both dates
        // are parsed as MM/dd/yyyy, so "1/2/1980" does not parse and is refused.
        if (!ssn.EndsWith(S(n, "lastFourSSN").Trim()) || S(n, "lastFourSSN").Trim().Length != 4
            || Date(S(n, "dob")) == null || Date(S(n, "dob")) != Date(S(m, "bdate")))
            return Fail("La información provista no coincide con nuestros récords.");
        // Checks run in this order, so the message names the first problem: one account per
        // contract, then username taken, email format, email in use, password rules, and finally
        // the questions.
        if (db.Rows("users").Any(u => S(u, "memberid") == memberId)) return Fail("Ya existe una cuenta registrada para este contrato.");
        if (UserByName(S(n, "username")) != null) return Fail("El usuario ya existe. Favor escoger otro.");
        if (!IsEmail(S(n, "email"))) return Fail("Favor ingresar un correo electrónico válido.");
        if (db.Rows("users").Any(u => Same(S(u, "email"), S(n, "email")))) return Fail("El correo electrónico ya está registrado.");
        if (PasswordProblem(S(n, "password")) is string problem) return Fail(problem);
        if (!QuestionsOk(S(n, "question1"), S(n, "question2"))) return Fail("Las preguntas secretas no son válidas.");
        // The new account starts confirmed and unlocked, so it can sign in at once; the names and
        // phone come from the member row, and the question ids are stored as numbers through L.
        var user = new JsonObject
        {
            ["idkey"] = db.NextId("users", "idkey"),
            ["firstName"] = S(m, "name"), ["lastName"] = S(m, "lname1"), ["secondLastName"] = S(m, "lname2"),
            ["memberid"] = memberId, ["lastFourSSN"] = S(n, "lastFourSSN").Trim(), ["dob"] = S(n, "dob"),
            ["username"] = S(n, "username").Trim(), ["password"] = S(n, "password"), ["email"] = S(n, "email").Trim(),
            ["accountconfirm"] = true, ["pinnumber"] = S(m, "pinnumber") ?? "", ["createdOn"] = Now(), ["product"] = 1,
            ["showit"] = true, ["isLock"] = false, ["question1"] = L(n, "question1"), ["question2"] = L(n, "question2"),
            ["answer1"] = S(n, "answer1"), ["answer2"] = S(n, "answer2"), ["isTempPwd"] = false, ["phone"] = S(m, "cellphone")
        };
        // The row goes into the live table, so later calls in the same run see it.
        db["users"].Add(user);
        return Ok(Public(user), "Cuenta creada.");
    }

    // the email typed on the recovery page
    string Forgot(string email, string message)
    {
        // Only the email is matched; the token is stored on the user row, where Public hides it,
        // and the reply body is empty.
        var u = db.Rows("users").FirstOrDefault(x => Same(S(x, "email"), email));
        if (u == null) return Fail("Correo electrónico no existe en nuestro sistema.");
        u["resetToken"] = Guid.NewGuid().ToString("N");
        return Ok(Array.Empty<JsonNode>(), message);
    }

    // userId <&&> new email
    string ChangeEmail(string p)
    {
        var f = Fields(p);
        // A short parameter string and an id that is not a number both lead to "Usuario no
        // encontrado."
        var u = f.Length < 2 ? null : UserById(long.TryParse(f[0], out var id) ? id : 0);
        if (u == null) return Fail("Usuario no encontrado.");
        var email = f[1].Trim();
        if (!IsEmail(email)) return Fail("Favor ingresar un correo electrónico válido.");
        // The user's own current email does not count as taken, so saving the same address again
        // succeeds.
        if (db.Rows("users").Any(x => x != u && Same(S(x, "email"), email))) return Fail("El correo electrónico ya está registrado en otra cuenta.");
        u["email"] = email;
        u["updateOn"] = Now();
        return Ok(Public(u), "Correo electrónico cambiado.");
    }

    // username <&&> old password <&&> new password
    string ChangePassword(string p)
    {
        var f = Fields(p);
        // Fewer than three fields counts as an unknown user, which also keeps f[1] and f[2] in
        // range.
        var u = f.Length < 3 ? null : UserByName(f[0]);
        if (u == null) return Fail("Usuario no encontrado.");
        // The order sets the message: first a wrong current password, then the new password's
        // rules, then a new password equal to the current one.
        if (S(u, "password") != f[1]) return Fail("La contraseña actual es incorrecta.");
        if (PasswordProblem(f[2]) is string problem) return Fail(problem);
        if (f[2] == f[1]) return Fail("La contraseña nueva tiene que ser distinta a la actual.");
        u["password"] = f[2];
        // The flag is cleared, so a temporary password is no longer marked once it has been
        // changed.
        u["isTempPwd"] = false;
        u["updateOn"] = Now();
        return Ok(Public(u), "Contraseña cambiada.");
    }

    // username <&&> password <&&> question1 id <&&> question2 id <&&> answer1 <&&> answer2
    string ChangeQuestions(string p)
    {
        var f = Fields(p);
        // Fewer than six fields counts as an unknown user, which keeps every index below in range.
        var u = f.Length < 6 ? null : UserByName(f[0]);
        if (u == null) return Fail("Usuario no encontrado.");
        if (S(u, "password") != f[1]) return Fail("La contraseña es incorrecta.");
        // The ids are trimmed for the check, and long.Parse below accepts surrounding spaces, so
        // the stored numbers are the ones checked.
        if (!QuestionsOk(f[2].Trim(), f[3].Trim())) return Fail("Las preguntas secretas no son válidas.");
        // The answers must be non-blank and different from each other; they are stored untrimmed.
        if (Blank(f[4]) || Blank(f[5]) || f[4] == f[5]) return Fail("Las contestaciones no pueden estar vacías ni ser iguales.");
        u["question1"] = long.Parse(f[2]);
        u["question2"] = long.Parse(f[3]);
        u["answer1"] = f[4];
        u["answer2"] = f[5];
        u["updateOn"] = Now();
        return Ok(Public(u), "Preguntas secretas cambiadas.");
    }

    // ---- members --------------------------------------------------------------------------------

    JsonObject Member(string id) => db.Rows("members").FirstOrDefault(m => Same(S(m, "memberid"), id));

    /// <summary>The member's contract family (same first nine characters), the member first.</summary>
    List<JsonObject> Family(JsonObject m) =>
        db.Rows("members").Where(x => S(x, "memberid")[..9] == S(m, "memberid")[..9])
            .OrderBy(x => x == m ? 0 : 1).ThenBy(x => S(x, "memberid")).ToList();

    /// <summary>
    /// Joins the given name and both last names with single spaces and skips blank parts, so a
    /// member without lname2 gives two words.
    /// </summary>
    static string FullName(JsonObject m) => string.Join(" ", new[] { S(m, "name"), S(m, "lname1"), S(m, "lname2") }.Where(s => !Blank(s)));

    // a member id (11 characters)
    string SubInfo(string p)
    {
        // The reply body is the whole family list from Family, not just the member.
        var m = Member(p?.Trim());
        return m == null ? Fail("Contrato no encontrado.") : Ok(Family(m));
    }

    // the JSON of the InformixMemberDetail edited on the demographic page
    string ChangeDemo(string p)
    {
        var n = Parse(p);
        // The member is found by the memberid inside the posted JSON.
        var m = n == null ? null : Member(S(n, "memberid"));
        if (m == null) return Fail("Miembro no encontrado.");
        if (new[] { "address1", "city", "zipcode1", "cellphone" }.Any(k => Blank(S(n, k)))) return Fail("Favor llenar todos los campos.");
        // The phone must be at least 12 characters with no spaces: "787-555-0100" (12) passes,
        // while "7875550100" (10) is refused.
        if (S(n, "cellphone").Length < 12 || S(n, "cellphone").Contains(' ')) return Fail("Favor escribir un número de telefono válido.");
        // Only fields present and non-null in the JSON are copied, trimmed; any other field keeps
        // its stored value.
        foreach (var k in new[] { "address1", "address2", "city", "state", "zipcode1", "zipcode2", "cellphone", "homephone" })
            if (S(n, k) != null) m[k] = S(n, k).Trim();
        m["changelogdate"] = Now();
        return Ok(Family(m), "Información actualizada.");
    }

    // contract (memberid's first nine) <&&> effectivedate <&&> member suffix; DataTable rows
    string VirtualCard(string p)
    {
        var f = Fields(p);
        // The full member id is rebuilt as contract plus suffix, so nine characters plus "01" give
        // the eleven-character id.
        var m = f.Length < 3 ? null : Member(f[0].Trim() + f[2].Trim());
        // A mismatch returns an empty JSON list rather than a Fail object, because the caller
        // reads a DataTable-style list; effectivedate is compared as exact text.
        if (m == null || S(m, "effectivedate") != f[1].Trim()) return "[]";
        // Card rows are matched on the exact memberid and returned without that column.
        var rows = db.Rows("cards").Where(c => S(c, "memberid") == S(m, "memberid")).Select(c => (JsonNode)Copy(c, "memberid"));
        return Text(new JsonArray(rows.ToArray()));
    }

    // memberid <&&> from MM/dd/yyyy <&&> to MM/dd/yyyy <&&> ...; claims of the member's family
    string Utilization(string p)
    {
        var f = Fields(p);
        var m = Member(f[0]);
        if (m == null) return Fail("Miembro no encontrado.");
        // A missing or unreadable date leaves that side open, so a valid from with a bad to
        // returns every claim from that day on.
        DateTime? from = f.Length > 1 ? Date(f[1]) : null, to = f.Length > 2 ? Date(f[2]) : null;
        // Claims cover the whole family through the first nine characters; once a bound is set, a
        // claim whose date does not parse drops out, because comparing with null gives false.
        return Ok(Claims(S(m, "memberid")[..9]).Where(c => (from == null || Date(S(c, "claim_date")) >= from)
                                                       && (to == null || Date(S(c, "claim_date")) <= to)));
    }

    /// <summary>
    /// Prefix match on member_id: nine characters cover a family, while a full id, as
    /// UtilizationReport passes, covers only that member.
    /// </summary>
    IEnumerable<JsonObject> Claims(string prefix) => db.Rows("utilization").Where(c => S(c, "member_id").StartsWith(prefix));

    // ---- pre-authorizations ---------------------------------------------------------------------

    // contract (memberid's first nine)
    string SearchPAs(string p)
    {
        // Text shorter than nine characters is refused even if it starts some member id.
        var contract = p?.Trim() ?? "";
        if (contract.Length < 9 || !db.Rows("members").Any(m => S(m, "memberid").StartsWith(contract)))
            return Fail("Contrato no encontrado.");
        // Rows are deep-cloned because a JsonNode can have only one parent, and the stored rows
        // already belong to the store.
        JsonArray Of(string table) => new(db.Rows(table).Where(a => S(a, "num_contrato") == contract).Select(a => a.DeepClone()).ToArray());
        // Unlike most replies, the body holds a single object carrying both lists.
        return Ok(new JsonObject { ["cirauths"] = Of("cirauths"), ["serauths"] = Of("serauths") });
    }

    // JSON of PreAuthorizationsInsert <&&> base64 of the order's PDF
    string InsertPA(string p)
    {
        // The split is at the last separator, so the JSON part may itself contain "<&&>".
        var cut = (p ?? "").LastIndexOf(Sep, StringComparison.Ordinal);
        var n = cut < 0 ? null : Parse(p[..cut]);
        if (n == null) return Fail("Solicitud inválida.");
        var primary = Member(S(n, "Pre_MemberID_Pri"));
        var patient = Member(S(n, "Pre_MemberID_Sec"));
        // The patient must be in the primary member's family; Contains compares references, which
        // works because both objects come from the same table.
        if (primary == null || patient == null || !Family(primary).Contains(patient)) return Fail("Miembro no encontrado.");
        if (new[] { "Pre_OfficeCode", "Pre_Telephone", "Pre_Email" }.Any(k => Blank(S(n, k)))) return Fail("Faltan datos de la solicitud.");
        // The service date uses this format, not the MM/dd/yyyy of the other methods.
        var serviceDate = Date(S(n, "Pre_ServiceDate"), "yyyy-MM-dd HH:mm:ss.fff");
        if (serviceDate == null) return Fail("Fecha de servicio inválida.");
        byte[] file;
        // The text after the separator is trimmed and decoded; bad base64 and an empty file get
        // the same refusal.
        try { file = Convert.FromBase64String(p[(cut + Sep.Length)..].Trim()); } catch (FormatException) { file = null; }
        if (file == null || file.Length == 0) return Fail("Falta la orden médica.");

        // One id ties the reply to the stored request.
        var id = db.NextId("preauthRequests", "Pre_Id");
        // The reply echoes the request without the file fields and Pre_Type; the stored request
        // drops only the content and records the decoded size instead.
        var reply = Copy(n, "Pre_Extension", "Pre_Contents", "Pre_FileSize", "Pre_SourceID", "Pre_Type");
        reply["Pre_Id"] = id;
        var request = Copy(n, "Pre_Contents");
        request["Pre_Id"] = id;
        request["Pre_FileSize"] = file.Length.ToString();
        db["preauthRequests"].Add(request);

        // It shows in SearchPAs as pending: surgery (Pre_Type 2) as a cirauth, else a serauth.
        bool surgery = L(n, "Pre_Type") == 2;
        var patientId = S(patient, "memberid");
        // One past the highest control number in either table, so the numbers assigned here are
        // not shared between cirauths and serauths.
        var control = Math.Max(db.NextId("cirauths", "control_num"), db.NextId("serauths", "control_num"));
        // num_contrato takes the patient id's first nine characters, which is what SearchPAs
        // matches, and anum_dep the rest; the authorization runs 30 days from the service date.
        var auth = new JsonObject
        {
            ["cod_ofic"] = S(n, "Pre_OfficeCode"), ["num_contrato"] = patientId[..9], ["anum_dep"] = patientId[9..],
            ["nom_adep"] = FullName(patient), ["control_num"] = control, ["estatus"] = "P",
            ["auto_desde"] = serviceDate.Value.ToString("s"), ["auto_hasta"] = serviceDate.Value.AddDays(30).ToString("s"),
            ["medi_nomb"] = S(n, "Pre_OfficeOther") ?? "", ["log_inicial"] = "fmhpapp", ["fec_inicial"] = Now(),
            ["details"] = new JsonArray(), ["comments"] = new JsonArray()
        };
        // Surgery and service rows differ only in these fields.
        if (surgery) auth["operacion"] = "PENDIENTE DE EVALUACION";
        else { auth["cod_proc"] = ""; auth["nom_proc"] = "ESTUDIO ESPECIALIZADO"; }
        db[surgery ? "cirauths" : "serauths"].Add(auth);
        return Ok(reply, "Solicitud recibida.");
    }

    // ---- providers and facilities ---------------------------------------------------------------

    // specialty id or TODOS <&&> name (may be empty) <&&> town or TODOS <&&> region
    string SearchProviders(string p)
    {
        var f = Fields(p);
        if (f.Length < 3 || Blank(f[0]) || Blank(f[2])) return Fail("Favor de llenar la especialidad y el pueblo/estado.");
        var found = db.Rows("providers").Where(x =>
            (Same(f[0], "TODOS") || Same(S(x, "specialty_code"), f[0])) &&
            (Same(f[2], "TODOS") || Same(S(x, "office_city"), f[2])) &&
            (Blank(f[1]) || (S(x, "provider_name") ?? "").Contains(f[1].Trim(), StringComparison.OrdinalIgnoreCase)));
        // Each result is returned without its coord field.
        return Ok(found.Select(x => Copy(x, "coord")));
    }

    // the user id
    string Favorites(string p)
    {
        // A missing or non-numeric id becomes 0.
        var u = UserById(long.TryParse(p?.Trim(), out var id) ? id : 0);
        if (u == null) return Fail("Usuario no encontrado.");
        // Favorites are filtered by the parsed id, and showit is not checked.
        return Ok(db.Rows("favorites").Where(x => L(x, "userId") == id));
    }

    // JSON of the FavoriteProvider: idkey 0, userId, provName, provAddress, provPhone, provRecNumber
    string AddFavorite(string p)
    {
        var n = Parse(p);
        if (n == null || UserById(L(n, "userId")) == null) return Fail("Usuario no encontrado.");
        if (Blank(S(n, "provRecNumber")) || Blank(S(n, "provName"))) return Fail("Faltan datos del proveedor.");
        // With idkey 0, as the directory sends, the same provider number and address for the same
        // user count as a duplicate.
        if (FindFavorite(n) != null) return Fail("El proveedor ya está en sus favoritos.");
        // Any idkey that was sent is ignored; NextId assigns a new one.
        var fav = new JsonObject
        {
            ["idkey"] = db.NextId("favorites", "idkey"), ["userId"] = L(n, "userId"), ["provName"] = S(n, "provName"),
            ["provAddress"] = S(n, "provAddress") ?? "", ["provPhone"] = S(n, "provPhone") ?? "",
            ["provRecNumber"] = S(n, "provRecNumber"), ["showit"] = true
        };
        db["favorites"].Add(fav);
        return Ok(fav, "Proveedor guardado.");
    }

    // same JSON; the favourites page sends the saved idkey, the directory sends idkey 0
    string DeleteFavorite(string p)
    {
        var n = Parse(p);
        var fav = n == null ? null : FindFavorite(n);
        if (fav == null) return Fail("El proveedor no está en sus favoritos.");
        // Removes the stored row itself, which FindFavorite returned by reference.
        db["favorites"].Remove(fav);
        return Ok(fav, "Proveedor eliminado.");
    }

    /// <summary>
    /// Searches within one user: a nonzero idkey picks that row; otherwise provRecNumber and
    /// provAddress must both match, and a missing address in the request counts as empty text.
    /// </summary>
    JsonObject FindFavorite(JsonObject n) => db.Rows("favorites").FirstOrDefault(x => L(x, "userId") == L(n, "userId") &&
        (L(n, "idkey") != 0 ? L(x, "idkey") == L(n, "idkey")
                            : S(x, "provRecNumber") == S(n, "provRecNumber") && S(x, "provAddress") == (S(n, "provAddress") ?? "")));

    // HOSP, CLIC or OFIC
    string Facilities(string p)
    {
        // The type is upper-cased first, so "hosp" works, but stored rows must hold the upper-case
        // form to match.
        var type = p?.Trim().ToUpperInvariant();
        if (type is not ("HOSP" or "CLIC" or "OFIC")) return Fail("Tipo de facilidad inválido.");
        return Ok(db.Rows("facilities").Where(x => S(x, "type") == type));
    }

    // ---- contact form ---------------------------------------------------------------------------

    // JSON of the CustomerServiceContact; answers a plain list: the saved case, or [] when refused
    string NewContact(string p)
    {
        var n = Parse(p);
        string[] required = { "anombre_aseg", "aapellidos_aseg1", "adireccion_aseg", "aciudad_aseg", "atelefono_res", "otelefono_ext", "prob_1", "prob_2", "serv_sol" };
        // A refused case returns an empty list rather than a Fail object; otelefono_ext must hold
        // a valid email once trimmed and lower-cased.
        if (n == null || required.Any(k => Blank(S(n, k))) || !IsEmail(S(n, "otelefono_ext").Trim().ToLowerInvariant())) return "[]";
        // The whole posted object is stored, including any extra fields.
        var contact = Copy(n);
        // The first case gets 1000, and each later one is the highest so far plus one, so 1000 is
        // followed by 1001.
        contact["caso_num"] = Math.Max(1000, db.NextId("contacts", "caso_num"));
        db["contacts"].Add(contact);
        // The stored case is cloned because a JsonNode can have only one parent.
        return Text(new JsonArray(contact.DeepClone()));
    }

    // ---- documents (base64 PDF text, read by consumeProxyObject) --------------------------------

    // memberid <&&> username <&&> 5 <&&> certificate key <&&> V <&&>
    string Certificate(string p)
    {
        var f = Fields(p);
        // Errors throw ProxyFault instead of returning Fail, because the caller reads base64 text,
        // not a WebServiceResponse.
        var m = Member(f[0]) ?? throw new ProxyFault("Miembro no encontrado.");
        var u = f.Length > 1 ? UserByName(f[1]) : null;
        // The user must exist and belong to the member's contract, meaning their memberid starts
        // with the member's first nine characters.
        if (u == null || !S(u, "memberid").StartsWith(S(m, "memberid")[..9])) throw new ProxyFault("Usuario no autorizado para este contrato.");
        // Only the fourth field is the key; the third and fifth are not read.
        if (f.Length < 4 || !int.TryParse(f[3], out var key) || !Certificates.TryGetValue(key, out var title)) throw new ProxyFault("Certificado inválido.");
        // Key 3 requires gender "F", and key 8 requires a member id ending in "01".
        if (key == 3 && S(m, "gender") != "F") throw new ProxyFault("El certificado de maternidad requiere una suscriptora.");
        if (key == 8 && !S(m, "memberid").EndsWith("01")) throw new ProxyFault("Solo para el suscriptor principal.");
        return Convert.ToBase64String(Pdf.Page($"Certificación de {title}", new[]
        {
            $"Asegurado: {FullName(m)}", $"Número de contrato: {S(m, "memberid")}",
            $"Grupo: {S(m, "group")} {S(m, "groupdes")}", $"Plan: {S(m, "plan_type")}",
            $"Vigencia: {S(m, "effectivedate")} - {S(m, "expirationdate")}", "",
            "Se certifica que la persona arriba mencionada tiene cubierta vigente con el plan.",
            $"Emitido el {DateTime.Now:MM/dd/yyyy} por {S(u, "username")}."
        }));
    }

    // memberid
    string UtilizationReport(string p)
    {
        var m = Member(p) ?? throw new ProxyFault("Miembro no encontrado.");
        // The full id is used as the prefix, so only this member's own claims are listed.
        var claims = Claims(S(m, "memberid")).ToList();
        var lines = new List<string> { $"Asegurado: {FullName(m)} ({S(m, "memberid")})", "" };
        lines.AddRange(claims.Select(c => $"{S(c, "claim_date")}  {S(c, "claim_type"),-5} {S(c, "provider_name")}  paciente ${S(c, "patient_cost")}  plan ${S(c, "plan_cost")}"));
        // With no claims, the PDF still holds one line that says so.
        if (claims.Count == 0) lines.Add("No hay reclamaciones.");
        return Convert.ToBase64String(Pdf.Page("Reporte de Utilización", lines));
    }

    /// <summary>
    /// A promotion shows when it is active and approved; a missing or unparsable promoFrom or
    /// promoTo leaves that side open, and both bounds are inclusive against the local clock.
    /// </summary>
    static bool ActivePromo(JsonObject x)
    {
        var now = DateTime.Now;
        return B(x, "active") && B(x, "approved")
            && (!DateTime.TryParse(S(x, "promoFrom"), out var from) || from <= now)
            && (!DateTime.TryParse(S(x, "promoTo"), out var to) || to >= now);
    }
}
