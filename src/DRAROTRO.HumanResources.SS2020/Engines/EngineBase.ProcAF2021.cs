/*
 * Builds payroll compensation lines for a fiscal year and month from the absence movements of each
 * company. One of two SQL query variants is chosen from ErpVersion and Line. The query is run once
 * per company and each row is mapped to a Processamento. Every row's compensation is set to two
 * thirds of a daily reference pay times the absence duration, then clamped between an RMMG-based
 * floor and three times RMMG. A per-employee running tuple caps the partial-regime durations of
 * one reference period at 30 days. Warnings are gathered in a StringBuilder and returned through
 * the out parameter, and progress and cancellation are handled after each company.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using DRAROTRO.HumanResources.SS2020.Entities;
using DRAROTRO.HumanResources.SS2020.Helpers;

namespace DRAROTRO.HumanResources.SS2020.Engines
{
    public abstract partial class EngineBase
    {
        /// <summary>
        /// Ano and mes are the fiscal year and month put into the query, and ausencias holds the
        /// absence codes to filter on. The monoparental flag enables the top-up to normal pay from
        /// February 2021 on, and fixFev28 enables the non-partial duration adjustment. Rows whose
        /// absence dates cannot be resolved produce text in avisos rather than an exception. The
        /// list contains one Processamento per query row, across all companies in input order.
        /// </summary>
        public List<Processamento> GetProcAF2021(List<Company> companies, int Ano, int mes, bool monoparental, bool fixFev28, IEnumerable<string> ausencias, out string avisos, ProgressChangedEventHandler progress, CancelEventArgs cancelArgs)
        {
            string query = string.Empty;
            if (ErpVersion == 900 && Line == Enums.LinhaProdutos.lpPublic)
            {
                // This variant sums Vencimento and the normal pay from the base-salary and
                // seniority codes in ParametrosRHP. It joins Instrumentos through the employee,
                // and it matches processed absences by processing year and period. It has no {4}
                // slot, so any extra columns passed to string.Format are dropped. The reference
                // month for normal pay is December 2020 when {1} <= 2021 and {2} <= 11, and
                // September 2021 otherwise. For example, Ano=2021 with mes=3 reads 2020/12, while
                // Ano=2022 with mes=1 reads 2021/9.
                query = @"SELECT M.Funcionario, F.Nome, M.Valor, Dias = ISNULL(X.Dias, 0.0), M.NumProc
, M.DomicilioFiscal
, TxSS = CASE WHEN ValorSujeitoSegSocial <> 0 THEN ValorSegSocialEntPatronal / ValorSujeitoSegSocial * 100 ELSE 0 END
, M.IdLinha, M.AnoReferencia, M.PeriodoReferencia
, RegimeParcial = CASE WHEN (SELECT TOP 1 RD.RegimeDuracao FROM {0}..FuncHorarios FH INNER JOIN {0}..HorariosTrabalho H ON FH.Horario = H.Horario INNER JOIN {0}..RegimesDuracaoTrab RD ON H.RegimeDTrab = RD.RegimeDTrab  WHERE FH.Funcionario = M.Funcionario AND FH.DataInicio <= M.DataFinal ORDER BY FH.DataInicio DESC) = 2 THEN 1 ELSE 0 END
, HorasHorario = COALESCE((SELECT TOP 1 H.TotalHoras FROM {0}..FuncHorarios FH INNER JOIN {0}..HorariosTrabalho H ON FH.Horario = H.Horario WHERE FH.Funcionario = M.Funcionario AND FH.DataInicio <= M.DataFinal ORDER BY FH.DataInicio DESC), (CASE WHEN F.NumHorasSemInstrumentos = 1 THEN F.HorasSemana ELSE I.NumHoras END), 0.0)
, HorasIRT = I.NumHoras
, S.Situacao, S.Tipo, F.PertenceOrgaosSoc
, M.DataInicial, M.DataFinal, FaltaInicial = X.Ini, FaltaFinal = X.Fim, P.DiasProcessamentoFixo30
, M.Ausencia
, Vencimento = (SELECT SUM(M1.ValorIliquido)
              FROM	{0}..MovimentosFuncionarios M1
              WHERE	M1.TipoVenc = 1 AND M1.TipoTabela = 1 AND M1.CalculoDiferido = 0 AND M1.Ano = M1.AnoReferencia AND M1.MesFiscal = M1.MesFiscalReferencia AND M1.NumProc = M.NumProc
                    AND (M1.CodMov = R.CodVencimento OR M1.CodMov = R.CodDiuturnidade))
, DataAusIniEfetiva = (SELECT DataInicial FROM {0}..FuncComplementosBaixa WHERE Funcionario = M.Funcionario AND Ausencia = M.Ausencia AND CAST(FLOOR(CAST(M.DataInicial AS FLOAT)) AS DATETIME) BETWEEN CAST(FLOOR(CAST(DataInicial AS FLOAT)) AS DATETIME) and CAST(FLOOR(CAST(DataFinal AS FLOAT)) AS DATETIME))
, DataAusFimEfetiva = (SELECT DataFinal FROM {0}..FuncComplementosBaixa WHERE Funcionario = M.Funcionario AND Ausencia = M.Ausencia AND CAST(FLOOR(CAST(M.DataInicial AS FLOAT)) AS DATETIME) BETWEEN CAST(FLOOR(CAST(DataInicial AS FLOAT)) AS DATETIME) and CAST(FLOOR(CAST(DataFinal AS FLOAT)) AS DATETIME))
, M.CodMov
, PerInicial = P.DataInicio, PerFinal = P.DataFim

, RetribuicaoNormal = ISNULL(
	(SELECT SUM(ValorIliquido)
	 FROM	{0}..MovimentosFuncionarios M1
	 WHERE	M1.Funcionario = M.Funcionario AND M1.Origem IN (1, 3) AND M1.AnoReferencia = M.AnoReferencia AND M1.MesFiscalReferencia = M.MesFiscalReferencia 
			AND M1.CalculoDiferido = 0 AND M1.TipoVenc = 1 AND M1.TipoTabela = 1
            AND (M1.CodMov = R.CodVencimento OR M1.CodMov = R.CodDiuturnidade)
	), 0.0)

, RetribuicaoNormalDez2020 = ISNULL(
	(SELECT SUM(ValorIliquido)
	 FROM	{0}..MovimentosFuncionarios M1
	 WHERE	M1.Funcionario = M.Funcionario AND M1.Origem IN (1, 3) 
			AND M1.AnoReferencia = CASE WHEN {1} <= 2021 AND {2} <= 11 THEN 2020 ELSE 2021 END
			AND M1.MesFiscalReferencia = CASE WHEN {1} <= 2021 AND {2} <= 11 THEN 12 ELSE 9 END
			AND M1.CalculoDiferido = 0 AND M1.TipoVenc = 1 AND M1.TipoTabela = 1
            AND (M1.CodMov = R.CodVencimento OR M1.CodMov = R.CodDiuturnidade)
	), 0.0)

FROM {0}..MovimentosFuncionarios M
    CROSS JOIN {0}..ParametrosRHP R
    INNER JOIN {0}..PeriodoDetalhado P ON P.Periodo = M.Periodo and P.Ano = M.AnoReferencia and P.NumPeriodo = M.PeriodoReferencia 
	INNER JOIN {0}..Funcionarios F ON M.Funcionario = F.Codigo
    INNER JOIN {0}..Instrumentos I ON F.Instrumento = I.Instrumento
    INNER JOIN {0}..Situacoes S ON F.Situacao = S.Situacao
    INNER JOIN {0}..TiposAusencia A ON M.Ausencia = A.Ausencia AND M.CodMov = A.RemPagamento

LEFT JOIN (
    SELECT M.NumProc, M.IdLinha, M.CodMov, M.Ausencia, M.Funcionario
        , Dias = COUNT(DISTINCT CAST(FLOOR(CAST(CF.Data AS FLOAT)) AS DATETIME))
        , Ini = MIN((CAST(FLOOR(CAST(CF.Data AS FLOAT)) AS DATETIME)))
        , Fim = MAX((CAST(FLOOR(CAST(CF.Data AS FLOAT)) AS DATETIME)))
      FROM {0}..MovimentosFuncionarios M 
		   INNER JOIN {0}..TiposAusencia TA ON TA.RemPagamento = M.CodMov AND M.Ausencia = TA.Ausencia
		   INNER JOIN {0}..TiposAusenciaFaltas TAF ON TAF.Ausencia = TA.Ausencia
           INNER JOIN {0}..PeriodoDetalhado PD ON M.Periodo = PD.Periodo AND PD.Ano = M.AnoReferencia AND PD.MesFiscal = M.MesFiscalReferencia
	       INNER JOIN {0}..CadastroFaltas CF ON CF.JaProcessado = 1 AND CF.Falta = TAF.Falta AND M.Funcionario = CF.Funcionario
                                        AND CF.AnoProcessado = M.Ano AND CF.NumPeriodoProcessado = M.NumPeriodoProcessado
                                        AND ((M.CalculoDiferidoActivo = 1 AND CF.DATA BETWEEN PD.DataInicio AND PD.DataFim) OR M.CalculoDiferidoActivo = 0)
										AND CF.DATA >= (CAST(FLOOR(CAST(M.DataInicial AS FLOAT)) AS DATETIME)) 
										AND CF.DATA < DATEADD(DAY, 1, (CAST(FLOOR(CAST(M.DataFinal AS FLOAT)) AS DATETIME)))
										AND (DAY(CF.DATA) < 31 OR CF.ValorDescontado > 0)
     WHERE M.Origem IN (7,11)
           
	GROUP BY M.NumProc, M.IdLinha, M.CodMov, M.Ausencia, M.Funcionario
	) X ON M.NumProc = X.NumProc AND M.IdLinha = X.IdLinha AND M.Funcionario = X.Funcionario

WHERE M.Ano = {1} AND M.Origem IN (11,7) AND M.MesFiscal = {2} AND A.Ausencia IN ('{3}')

ORDER BY M.Funcionario, M.AnoReferencia, M.PeriodoReferencia
";
            }
            else
            {
                // This variant takes the pay codes for each absence type from ComplementosBaixaRem
                // instead of ParametrosRHP. It joins Instrumentos through the movement row and
                // matches processed absences by CF.NumProc. The X subquery counts the distinct
                // calendar days of processed absences between the movement's DataInicial and
                // DataFinal, both truncated to midnight. A day 31 counts only when something was
                // deducted on it. RegimeParcial is 1 when the latest schedule started on or before
                // DataFinal has RegimeDuracao 2.
                query = @"SELECT M.Funcionario, F.Nome, M.Valor, Dias = ISNULL(X.Dias, 0.0), M.NumProc
, M.DomicilioFiscal
, TxSS = CASE WHEN ValorSujeitoSegSocial <> 0 THEN ValorSegSocialEntPatronal / ValorSujeitoSegSocial * 100 ELSE 0 END
, M.IdLinha, M.AnoReferencia, M.PeriodoReferencia
, RegimeParcial = CASE WHEN (SELECT TOP 1 RD.RegimeDuracao FROM {0}..FuncHorarios FH INNER JOIN {0}..HorariosTrabalho H ON FH.Horario = H.Horario INNER JOIN {0}..RegimesDuracaoTrab RD ON H.RegimeDTrab = RD.RegimeDTrab  WHERE FH.Funcionario = M.Funcionario AND FH.DataInicio <= M.DataFinal ORDER BY FH.DataInicio DESC) = 2 THEN 1 ELSE 0 END
, HorasHorario = COALESCE((SELECT TOP 1 H.TotalHoras FROM {0}..FuncHorarios FH INNER JOIN {0}..HorariosTrabalho H ON FH.Horario = H.Horario WHERE FH.Funcionario = M.Funcionario AND FH.DataInicio <= M.DataFinal ORDER BY FH.DataInicio DESC), (CASE WHEN F.NumHorasSemInstrumentos = 1 THEN F.HorasSemana ELSE I.NumHoras END), 0.0)
, HorasIRT = I.NumHoras
, S.Situacao, S.Tipo, F.PertenceOrgaosSoc
, M.DataInicial, M.DataFinal, FaltaInicial = X.Ini, FaltaFinal = X.Fim, P.DiasProcessamentoFixo30
, M.Ausencia
, Vencimento = (SELECT SUM(M1.ValorIliquido)
              FROM	{0}..MovimentosFuncionarios M1
		           INNER JOIN {0}..ComplementosBaixaRem C ON M1.CodMov = C.Remuneracao AND C.Ausencia = M.Ausencia
              WHERE	M1.TipoVenc = 1 AND M1.TipoTabela = 1 AND M1.CalculoDiferido = 0 AND M1.Ano = M1.AnoReferencia AND M1.MesFiscal = M1.MesFiscalReferencia AND M1.NumProc = M.NumProc)
, DataAusIniEfetiva = (SELECT DataInicial FROM {0}..FuncComplementosBaixa WHERE Funcionario = M.Funcionario AND Ausencia = M.Ausencia AND CAST(FLOOR(CAST(M.DataInicial AS FLOAT)) AS DATETIME) BETWEEN CAST(FLOOR(CAST(DataInicial AS FLOAT)) AS DATETIME) and CAST(FLOOR(CAST(DataFinal AS FLOAT)) AS DATETIME))
, DataAusFimEfetiva = (SELECT DataFinal FROM {0}..FuncComplementosBaixa WHERE Funcionario = M.Funcionario AND Ausencia = M.Ausencia AND CAST(FLOOR(CAST(M.DataInicial AS FLOAT)) AS DATETIME) BETWEEN CAST(FLOOR(CAST(DataInicial AS FLOAT)) AS DATETIME) and CAST(FLOOR(CAST(DataFinal AS FLOAT)) AS DATETIME))
, M.CodMov
, PerInicial = P.DataInicio, PerFinal = P.DataFim

, RetribuicaoNormal = ISNULL(
	(SELECT SUM(ValorIliquido)
	 FROM	{0}..MovimentosFuncionarios M1
            INNER JOIN {0}..ComplementosBaixaRem CBR ON M1.CodMov = CBR.Remuneracao AND CBR.Ausencia = M.Ausencia
	 WHERE	M1.Funcionario = M.Funcionario AND M1.Origem IN (1, 3) AND M1.AnoReferencia = M.AnoReferencia AND M1.MesFiscalReferencia = M.MesFiscalReferencia 
			AND M1.CalculoDiferido = 0 AND M1.TipoVenc = 1 AND M1.TipoTabela = 1
	), 0.0)

, RetribuicaoNormalDez2020 = ISNULL(
	(SELECT SUM(ValorIliquido)
	 FROM	{0}..MovimentosFuncionarios M1
            INNER JOIN {0}..ComplementosBaixaRem CBR ON M1.CodMov = CBR.Remuneracao AND CBR.Ausencia = M.Ausencia
	 WHERE	M1.Funcionario = M.Funcionario AND M1.Origem IN (1, 3) 
			AND M1.AnoReferencia = CASE WHEN {1} <= 2021 AND {2} <= 11 THEN 2020 ELSE 2021 END
			AND M1.MesFiscalReferencia = CASE WHEN {1} <= 2021 AND {2} <= 11 THEN 12 ELSE 9 END
			AND M1.CalculoDiferido = 0 AND M1.TipoVenc = 1 AND M1.TipoTabela = 1
	), 0.0)

{4}

FROM {0}..MovimentosFuncionarios M
    CROSS JOIN {0}..ParametrosRHP R
    INNER JOIN {0}..PeriodoDetalhado P ON P.Periodo = M.Periodo and P.Ano = M.AnoReferencia and P.NumPeriodo = M.PeriodoReferencia 
	INNER JOIN {0}..Funcionarios F ON M.Funcionario = F.Codigo
    INNER JOIN {0}..Instrumentos I ON M.Instrumento = I.Instrumento
    INNER JOIN {0}..Situacoes S ON F.Situacao = S.Situacao
    INNER JOIN {0}..TiposAusencia A ON M.Ausencia = A.Ausencia AND M.CodMov = A.RemPagamento

LEFT JOIN (
    SELECT M.NumProc, M.IdLinha, M.CodMov, M.Ausencia, M.Funcionario
        , Dias = COUNT(DISTINCT CAST(FLOOR(CAST(CF.Data AS FLOAT)) AS DATETIME))
        , Ini = MIN((CAST(FLOOR(CAST(CF.Data AS FLOAT)) AS DATETIME)))
        , Fim = MAX((CAST(FLOOR(CAST(CF.Data AS FLOAT)) AS DATETIME)))
      FROM {0}..MovimentosFuncionarios M 
		   INNER JOIN {0}..TiposAusencia TA ON TA.RemPagamento = M.CodMov AND M.Ausencia = TA.Ausencia
		   INNER JOIN {0}..TiposAusenciaFaltas TAF ON TAF.Ausencia = TA.Ausencia
           INNER JOIN {0}..PeriodoDetalhado PD ON M.Periodo = PD.Periodo AND PD.Ano = M.AnoReferencia AND PD.MesFiscal = M.MesFiscalReferencia
	       INNER JOIN {0}..CadastroFaltas CF ON CF.JaProcessado = 1 AND CF.Falta = TAF.Falta AND M.Funcionario = CF.Funcionario
                                        AND CF.NumProc = M.NumProc AND ((M.CalculoDiferidoActivo = 1 AND CF.DATA BETWEEN PD.DataInicio AND PD.DataFim) OR M.CalculoDiferidoActivo = 0)
										AND CF.DATA >= (CAST(FLOOR(CAST(M.DataInicial AS FLOAT)) AS DATETIME)) 
										AND CF.DATA < DATEADD(DAY, 1, (CAST(FLOOR(CAST(M.DataFinal AS FLOAT)) AS DATETIME)))
										AND (DAY(CF.DATA) < 31 OR CF.ValorDescontado > 0)
     WHERE M.Origem IN (7,11)
           
	GROUP BY M.NumProc, M.IdLinha, M.CodMov, M.Ausencia, M.Funcionario
	) X ON M.NumProc = X.NumProc AND M.IdLinha = X.IdLinha AND M.Funcionario = X.Funcionario

WHERE M.Ano = {1} AND M.Origem IN (11,7) AND M.MesFiscal = {2} AND A.Ausencia IN ('{3}')

ORDER BY M.Funcionario, M.AnoReferencia, M.PeriodoReferencia
";
            }

            // item keeps a reference to the object already added to result, so every later
            // assignment in the row loop changes the listed entry.
            var result = new List<Processamento>();
            Processamento item = null;
            int i = 0;
            // Warnings from every company are gathered here and returned as avisos only when the
            // method finishes normally.
            var errors = new StringBuilder();
            foreach (var company in companies)
            {
                // Holds employee, reference year, reference period and accumulated duration. It is
                // reset for each company, so the 30-day cap never spans two companies.
                var info = new Tuple<string, int, int, double>("", 0, 0, 0.0);
                string columnsToAdd = string.Empty;
                bool addColumn = false;

                // The CDU_RN122020 lookup is only made for the query variant that can take extra
                // columns.
                if (!(ErpVersion == 900 && Line == Enums.LinhaProdutos.lpPublic))
                {
                    // Checks whether the custom field CDU_RN122020 is defined on Funcionarios in
                    // this company's database. If it is, it becomes a fallback for the December
                    // reference pay.
                    var temData = GetData(company.Codigo, "SELECT TOP 1 1 FROM StdCamposVar WHERE Tabela = 'Funcionarios' AND Campo = 'CDU_RN122020'");
                    if (temData.Rows.Count == 1)
                    {
                        addColumn = true;
                        columnsToAdd = ", CDU_RN122020 = ISNULL(F.CDU_RN122020, 0) ";
                    }
                }
                // Each absence code has its single quotes doubled and the codes are joined with
                // "','". This makes {3} expand inside IN ('...') to a list such as 'A','B'. A null
                // code becomes an empty string in the join.
                var dtProc = GetData(company.Codigo, string.Format(query, company.DBName, Ano, mes, string.Join("','", ausencias.Select(a => a?.Replace("'", "''"))), columnsToAdd));

                foreach (DataRow row in dtProc.Rows)
                {
                    if (!DBNull.Value.Equals(row["Dias"])) { double tmp = Convert.ToDouble(row["Dias"]); }
                    // RMMG comes from DaRmmg for the row's reference year and fiscal domicile, not
                    // for the processing year.
                    double RMMG = DaRmmg(Convert.ToInt32(row["AnoReferencia"]),Convert.ToInt32(row["DomicilioFiscal"]));
                    // RMMGDia divides by the fixed days per processing period. For example, an
                    // RMMG of 600 over 30 days gives 20 per day. Duracao starts as the SQL day
                    // count and is adjusted below.
                    result.Add(item = new Processamento()
                    {
                        Empresa = company.Codigo,
                        Funcionario = Convert.ToString(row["Funcionario"]),
                        Nome = Convert.ToString(row["Nome"]),
                        ValorAtual = Convert.ToDouble(row["Valor"]),
                        NumProc = Convert.ToInt32(row["NumProc"]),
                        TxSS = Math.Round(Convert.ToDouble(row["TxSS"]), 3),
                        IdLinha = Convert.ToInt32(row["IdLinha"]),
                        AnoRef = Convert.ToInt32(row["AnoReferencia"]),
                        PeriodoRef = Convert.ToInt32(row["PeriodoReferencia"]),
                        Parcial = Convert.ToInt32(row["RegimeParcial"]) == 1,
                        Situacao = Convert.ToString(row["Situacao"]),
                        TipoSituacao = Convert.ToInt32(row["Tipo"]),
                        MOE = Convert.ToBoolean(row["PertenceOrgaosSoc"]),
                        DiasProc30 = Convert.ToInt32(row["DiasProcessamentoFixo30"]),
                        RMMG = RMMG,
                        RMMGDia = RMMG / Convert.ToDouble(row["DiasProcessamentoFixo30"]),
                        Duracao = Convert.ToDouble(row["Dias"]),
                        Remuneracao = Convert.ToString(row["CodMov"]),
                        RetribNormal = Convert.ToDouble(row["RetribuicaoNormal"]),
                        RetribNormalDezAnoAnt = Convert.ToDouble(row["RetribuicaoNormalDez2020"]),
                        OrigemLinha = OrigemLinha.ApoioFamilia
                    });

                    // The custom field is used only when the query found no normal pay for the
                    // reference month.
                    if (addColumn && item.RetribNormalDezAnoAnt == 0)
                    {
                        item.RetribNormalDezAnoAnt = Convert.ToDouble(row["CDU_RN122020"]);
                    }
                    double HorasHorario = Convert.ToDouble(row["HorasHorario"]);
                    double HorasIRT = Convert.ToDouble(row["HorasIRT"]);

                    item.Duracao = Extensions.FixDuracao(item.AnoRef, item.PeriodoRef, item.Duracao);

                    // Partial-regime rows get their duration rebuilt from the actual absence dates
                    // and capped per period. Full-time rows keep the counted days, with the
                    // optional February fix applied.
                    if (item.Parcial)
                    {
                        item.Notas += string.Format("RMMG por dia = {0:N2} / {1} dias proc. fixo\n", item.RMMG, item.DiasProc30);

                        bool ok = true;

                        // FaltaInicial and FaltaFinal are null when the LEFT JOIN to X found no
                        // processed absence days for the movement. The row is still kept, with its
                        // SQL duration.
                        if (DBNull.Value.Equals(row["FaltaInicial"]) || DBNull.Value.Equals(row["FaltaFinal"]) ||
                            string.IsNullOrWhiteSpace(Convert.ToString(row["FaltaInicial"])) || string.IsNullOrWhiteSpace(Convert.ToString(row["FaltaFinal"])))
                        {
                            errors.AppendLine($"Não foi possivel determinar as faltas associadas à ausência do funcionário {item.Funcionario} na empresa {company.Codigo}.");
                            ok = false;
                        }
                        // The effective absence dates are null when no FuncComplementosBaixa
                        // record covers the movement's start date. Both pairs of dates must be
                        // present before the duration is recomputed.
                        if (DBNull.Value.Equals(row["DataAusIniEfetiva"]) || DBNull.Value.Equals(row["DataAusFimEfetiva"]) ||
                           string.IsNullOrWhiteSpace(Convert.ToString(row["DataAusIniEfetiva"])) || string.IsNullOrWhiteSpace(Convert.ToString(row["DataAusFimEfetiva"])))
                        {
                            errors.AppendLine($"Não foi possivel determinar a ausência total para o funcionário {item.Funcionario} na empresa {company.Codigo}.");
                            ok = false;
                        }

                        if (ok)
                        {
                            var faltaIni = Convert.ToDateTime(row["FaltaInicial"]).Date;
                            var faltaFim = Convert.ToDateTime(row["FaltaFinal"]).Date;
                            var ausenciaIni = !DBNull.Value.Equals(row["DataAusIniEfetiva"]) ? Convert.ToDateTime(row["DataAusIniEfetiva"]).Date : new DateTime();
                            var ausenciaFim = !DBNull.Value.Equals(row["DataAusFimEfetiva"]) ? Convert.ToDateTime(row["DataAusFimEfetiva"]).Date : new DateTime();

                            // An absence that starts on a Monday is extended back over the
                            // weekend. Each extra day is added only if it is not before the
                            // effective absence start or the period start. Sunday is checked
                            // first, then Saturday, so Saturday is never added without Sunday.
                            if (faltaIni.DayOfWeek == DayOfWeek.Monday)
                            {
                                var domingo = faltaIni.AddDays(-1);
                                var perIni = Convert.ToDateTime(row["PerInicial"]).Date;

                                if (domingo >= ausenciaIni && domingo >= perIni)
                                {
                                    faltaIni = domingo;
                                    domingo = domingo.Date.AddDays(-1);
                                    if (domingo >= ausenciaIni && domingo >= perIni)
                                    {
                                        faltaIni = domingo;
                                    }
                                }
                            }
                            // An absence that ends on a Friday is extended forward to Saturday and
                            // then Sunday, bounded by the period end and the effective absence
                            // end. For example, with absence days on Monday the 8th through Friday
                            // the 12th, and an effective absence from the 6th to the 14th, the
                            // range becomes the 6th to the 14th, which is 9 days.
                            if (faltaFim.DayOfWeek == DayOfWeek.Friday)
                            {
                                var sabado = faltaFim.Date.AddDays(1);
                                var perFim = Convert.ToDateTime(row["PerFinal"]).Date;
                                if (sabado <= perFim && sabado <= ausenciaFim.Date)
                                {
                                    faltaFim = sabado; // datetime
                                    var domingo = sabado.AddDays(1);
                                    if (domingo <= perFim && domingo <= ausenciaFim.Date)
                                    {
                                        faltaFim = domingo; // datetime
                                    }
                                }
                            }
                            // The range is inclusive, so one day is added to the day difference;
                            // Duration() makes the difference non-negative. The result is capped
                            // at 30 before FixDuracao is applied.
                            item.Duracao = Extensions.FixDuracao(item.AnoRef, item.PeriodoRef, Math.Min(30, (faltaFim - faltaIni).Duration().Days + 1));
                            
                        }

                        // The query orders rows by employee, reference year and period, so rows of
                        // the same period arrive one after another. A change in any of the three
                        // keys starts a new total. Only partial-regime rows update this tuple.
                        if (info.Item1 != item.Funcionario || (info.Item2 != item.AnoRef || info.Item3 != item.PeriodoRef))
                        {
                            info = new Tuple<string, int, int, double>(item.Funcionario, item.AnoRef, item.PeriodoRef, item.Duracao);
                        }
                        else
                        {
                            // The total is capped at 30 by cutting the current row. For example,
                            // rows of 20 and 15 days give a total of 35, so the second row is cut
                            // to 10 and the stored total becomes 30.
                            info = new Tuple<string, int, int, double>(info.Item1, info.Item2, info.Item3, info.Item4 + item.Duracao);
                            if (info.Item4 > 30)
                            {
                                item.Duracao = item.Duracao - (info.Item4 - 30);
                                info = new Tuple<string, int, int, double>(info.Item1, info.Item2, info.Item3, 30);
                            }
                        }

                        // When no December reference pay was found, RMMG is used as the daily
                        // base, and the note records that substitution.
                        if (item.RetribNormalDezAnoAnt == 0)
                        {
                            item.ValorParcial30 = item.RMMG / item.DiasProc30 * item.Duracao;
                            item.Notas += $"AVISO IMPORTANTE: Foi considerada a RMMG atual por não ser possível determinar o valor de dezembro de 2020.\n";
                            item.RetribNormalDia = item.RMMG / item.DiasProc30;
                        }
                        else
                        {
                            item.ValorParcial30 = item.RetribNormalDezAnoAnt / item.DiasProc30 * item.Duracao;
                            item.RetribNormalDia = item.RetribNormalDezAnoAnt / item.DiasProc30;
                        }

                        item.Notas += string.Format("Retribuição por dia considerada = {0:C2}\n", item.RetribNormalDia);

                        item.NovoValor = item.RetribNormalDia * item.Duracao * 2.0 / 3.0;

                        // The floor for partial-regime rows is the lower of the daily reference
                        // pay and the daily RMMG, times duration. This lets the floor fall below
                        // RMMG for part-time pay.
                        if (item.RetribNormalDia < item.RMMGDia)
                        {
                            item.LimMin = item.RetribNormalDia * item.Duracao;
                            item.Notas += string.Format("O limite minímo considerado é o da retribuíção de referência por ser inferior ao RMMG = retrib. referência por dia * duração = {0:C2} * {1:N2} = {2:C2}\n", item.RetribNormalDia, item.Duracao, item.LimMin);
                        }
                        else
                        {
                            item.LimMin = item.RMMGDia * item.Duracao;
                            item.Notas += string.Format("O limite minímo considerado é o RMMG por dia * duração = {0:C2} * {1:N2} = {2:C2}\n", item.RMMGDia, item.Duracao, item.LimMin);
                        }

                        // The ceiling is three times the daily RMMG times duration. For example,
                        // 10 days at 20 per day gives 600.
                        item.LimMax = (item.Duracao * item.RMMGDia * 3.0).Arredonda(2);
                        item.Notas += $"Limite máximo = 3x RMMG.\n";

                        item.NovoValor = (item.RetribNormalDia * item.Duracao * 2.0 / 3.0).Arredonda(2);
                        item.Notas += $"2/3 do valor referência = retribuíção por dia * duração * 2 / 3 = {item.RetribNormalDia:C2} * {item.Duracao:N2} * 2 / 3 = {item.NovoValor}\n";

                        // The value is clamped to [LimMin, LimMax]. A value equal to a limit is
                        // kept unchanged; for example, 30 per day over 10 days gives 200, which
                        // equals a floor of 200 and so stays.
                        if (item.NovoValor < item.LimMin)
                        {
                            item.Notas += $"Como valor é inferior ao RMMG o valor será o valor minimo.\n";
                            item.NovoValor = item.LimMin;
                        }
                        else if (item.NovoValor > item.LimMax)
                        {
                            item.Notas += $"Como valor é superior a 3xRMMG o valor será o valor máximo.\n";
                            item.NovoValor = item.LimMax;
                        }

                        // PeriodoRef is used as a calendar month here, so it must be between 1 and
                        // 12 or the DateTime constructor throws. The top-up applies only to
                        // reference months from February 2021 on.
                        if (monoparental && new DateTime(item.AnoRef, item.PeriodoRef, 1) >= new DateTime(2021, 2, 1))
                        {
                            var RetribuicaoNormalRef = (item.RetribNormalDia * item.Duracao).Arredonda(2);
                            // The target is the full reference pay, limited by the ceiling. For
                            // example, a daily pay of 30 over 10 days gives 300, and min(600, 300)
                            // is 300. A compensation of 200 then gets a top-up of 100, for a final
                            // value of 300.
                            var MaxRetribuicao = Math.Min(item.LimMax, RetribuicaoNormalRef);

                            if (item.NovoValor < MaxRetribuicao)
                            {
                                item.CompensacaoRetribAdicional = MaxRetribuicao - item.NovoValor;
                                item.Notas += $"À compensação de {item.NovoValor:C2}, foi adicionada a compensação adicional de {item.CompensacaoRetribAdicional:C2} para cumprir a retribuição normal com limite de 3xRMMG.\n";
                                item.NovoValor = MaxRetribuicao;
                            }
                        }
                    }
                    else
                    {
                        // FixDuracaoFev receives the raw absence dates, which may be DBNull,
                        // together with the current duration. Its note is appended only when it
                        // returns text.
                        if (fixFev28)
                        {
                            string notaFev28;
                            item.Duracao = Extensions.FixDuracaoFev(row["FaltaInicial"], row["FaltaFinal"], item.Duracao, out notaFev28);
                            if (!string.IsNullOrWhiteSpace(notaFev28))
                            {
                                item.Notas += notaFev28;
                            }
                        }

                        item.Notas += string.Format("RMMG por dia = {0:N2} / {1} dias proc. fixo\n", RMMG, Convert.ToDouble(row["DiasProcessamentoFixo30"]));
                        // Unlike the partial-regime branch, the floor here is always the daily
                        // RMMG times duration, rounded. The ceiling is three times that amount.
                        item.LimMin = (item.Duracao * item.RMMGDia).Arredonda(2);
                        item.LimMax = (item.Duracao * item.RMMGDia * 3.0).Arredonda(2);
                        item.Notas += $"Limite mín. = {item.Duracao:0.###} dias * RMMG por dia; Limite máximo = 3x Limite Minímo.\n";

                        // This uses the same fallback as the partial-regime branch: RMMG is taken
                        // as the daily base when no December reference pay exists.
                        if (item.RetribNormalDezAnoAnt == 0)
                        {
                            item.ValorParcial30 = item.RMMG / item.DiasProc30 * item.Duracao;
                            item.Notas += $"AVISO IMPORTANTE: Foi considerada a RMMG atual por não ser possível determinar o valor de dezembro de 2020.\n";
                            item.RetribNormalDia = item.RMMG / item.DiasProc30;
                        }
                        else
                        {
                            item.ValorParcial30 = item.RetribNormalDezAnoAnt / item.DiasProc30 * item.Duracao;
                            item.RetribNormalDia = item.RetribNormalDezAnoAnt / item.DiasProc30;
                        }

                        // This uses the same two-thirds value, clamping and monoparental top-up as
                        // the partial-regime branch, but with this branch's floor.
                        item.NovoValor = (item.RetribNormalDia * item.Duracao * 2.0 / 3.0).Arredonda(2);
                        item.Notas += $"2/3 do valor referência = retribuíção por dia * duração * 2 / 3 = {item.RetribNormalDia:C2} * {item.Duracao:N2} * 2 / 3 = {item.NovoValor}\n";

                        if (item.NovoValor < item.LimMin)
                        {
                            item.Notas += $"Como valor é inferior ao RMMG o valor será o valor minimo.\n";
                            item.NovoValor = item.LimMin;
                        }
                        else if (item.NovoValor > item.LimMax)
                        {
                            item.Notas += $"Como valor é superior a 3xRMMG o valor será o valor máximo.\n";
                            item.NovoValor = item.LimMax;
                        }

                        if (monoparental && new DateTime(item.AnoRef, item.PeriodoRef, 1) >= new DateTime(2021, 2, 1))
                        {
                            var RetribuicaoNormalRef = (item.RetribNormalDia * item.Duracao).Arredonda(2);
                            var MaxRetribuicao = Math.Min(item.LimMax, RetribuicaoNormalRef);

                            if (item.NovoValor < MaxRetribuicao)
                            {
                                item.CompensacaoRetribAdicional = MaxRetribuicao - item.NovoValor;
                                item.Notas += $"À compensação de {item.NovoValor:C2}, foi adicionada a compensação adicional de {item.CompensacaoRetribAdicional:C2} para cumprir a retribuição normal com limite de 3xRMMG.\n";
                                item.NovoValor = MaxRetribuicao;
                            }
                        }
                    }

                }

                // Progress is reported after each company as a whole-number percentage. For
                // example, three companies report 33, 66 and 100.
                i++;
                progress(this, new ProgressChangedEventArgs((int)(i * 100.0 / companies.Count), company));
                // Cancellation is checked only between companies. Throwing discards the results
                // and warnings gathered so far, so the caller receives neither.
                if (cancelArgs.Cancel) { throw new OperationCanceledException(); }
            }
            // avisos is an empty string when no row lacked its absence dates.
            avisos = errors.ToString();
            return result;
        }

    }
}
