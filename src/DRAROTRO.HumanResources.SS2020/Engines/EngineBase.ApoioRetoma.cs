/*
 * Builds, for each selected company, the list of ApoioRetoma lines for one processing month. A
 * single SQL query per company reads the absence movements and their context. Each returned row
 * becomes a LinhaProcApoioRetoma, and its duration, normal pay, minimum limit and compensation
 * values are computed in that order, with a step-by-step Portuguese explanation stored in its
 * Notas. Warnings are collected into one text that is returned through avisos. Part-time employees
 * can take an hour-based path through RecalculaLinhaParcialInterno, which walks the month day by
 * day over the work schedule in a second query.
 */
using System;
using System.ComponentModel;
using System.Linq;
using DRAROTRO.HumanResources.SS2020.Entities;
using System.Text;
using System.Data;
using System.Collections.Generic;

namespace DRAROTRO.HumanResources.SS2020.Engines
{
    public abstract partial class EngineBase
    {
        /// <summary>
        /// Returns one line per matching movement row across all companies, in company order and
        /// then in query row order. avisos receives every warning joined by line breaks, or an
        /// empty string when there are none. The caller sets cancelArgs.Cancel to stop the run. The
        /// flag is read only after a company has been fully processed, and stopping throws
        /// OperationCanceledException instead of returning partial results.
        /// </summary>
        public virtual List<LinhaProcApoioRetoma> GetLinhasApoioRetoma(GetLinhasApoioRetomaParameters parameters, ProgressChangedEventHandler progress, CancelEventArgs cancelArgs, out string avisos)
        {
            // Set for each row to 2/3 or 4/5 before the compensation step reads it, so it is
            // always assigned by the time it is used.
            Fraction frac = null;
            string result = string.Empty;
            StringBuilder sbAvisos = new StringBuilder();
            string firstCompany = parameters.Companies.FirstOrDefault()?.Codigo;
            List<LinhaProcApoioRetoma> linhas = new List<LinhaProcApoioRetoma>();
            LinhaProcApoioRetoma linha = null;

            // Each company owns an equal share of the 0–100 progress range, so 4 companies get 25
            // each. With no companies the division gives infinity, but the loop never runs.
            double percCompanyConst = 100.0 / parameters.Companies.Count();
            double totalProcessado = 0;

            // Reused for every row. It is cleared when a row starts and copied into that line's
            // Notas when the row ends, so each line holds only its own explanation.
            StringBuilder sbLog = new StringBuilder(512);

            foreach (var company in parameters.Companies)
            {
                // Absence codes become a quoted SQL list. Each single quote is doubled, so a code
                // A'B becomes 'A''B'. Join puts ',' between the codes and the query text adds the
                // outer quotes.
                string ausencias = string.Join("','", parameters.Ausencias.Select(aus => aus?.Replace("'", "''")));
                // Reads, for the parameters' year and fiscal month, movements of origin 7, 11 or
                // 21 for the chosen absences whose code is the absence's payment remuneration and
                // whose reference year*100+month is 202008 or later. For each row it adds: the
                // distinct processed absence days inside the movement dates and their first and
                // last date (X), the employer SS rate in percent, and whether the latest
                // schedule's duration regime is 2. It also adds the schedule hours, the month's
                // normal pay from complement remunerations, the first complement percentage as a
                // fraction, and the complement period covering the movement start.
                string strSqlAtraso = $@"
SELECT 
  M.Funcionario, F.Nome
, M.Valor
, Dias = ISNull(X.Dias, 0.0)
, M.NumProc, M.IdLinha, M.AnoReferencia, M.PeriodoReferencia
, M.DomicilioFiscal 
, TxSS = CASE WHEN ValorSujeitoSegSocial <> 0 THEN ValorSegSocialEntPatronal / ValorSujeitoSegSocial * 100 ELSE 0 END
, RegimeParcial = CASE WHEN (SELECT TOP 1 RD.RegimeDuracao FROM {company.DBName}..FuncHorarios FH INNER JOIN {company.DBName}..HorariosTrabalho H ON FH.Horario = H.Horario INNER JOIN {company.DBName}..RegimesDuracaoTrab RD ON H.RegimeDTrab = RD.RegimeDTrab  WHERE FH.Funcionario = M.Funcionario AND FH.DataInicio <= M.DataFinal ORDER BY FH.DataInicio DESC) = 2 THEN 1 ELSE 0 END
, HorasHorario = COALESCE((SELECT TOP 1 H.TotalHoras FROM {company.DBName}..FuncHorarios FH INNER JOIN {company.DBName}..HorariosTrabalho H ON FH.Horario = H.Horario WHERE FH.Funcionario = M.Funcionario AND FH.DataInicio <= M.DataFinal ORDER BY FH.DataInicio DESC), (CASE WHEN F.NumHorasSemInstrumentos = 1 THEN F.HorasSemana ELSE I.NumHoras END), 0.0)
, HorasIRT = I.NumHoras
, S.Situacao, S.Tipo, F.PertenceOrgaosSoc
, M.DataInicial, M.DataFinal, FaltaInicial = X.Ini, FaltaFinal = X.Fim, P.DiasProcessamentoFixo30

, RetribuicaoNormal = ISNULL(
	(SELECT SUM(ValorIliquido)
	 FROM	{company.DBName}..MovimentosFuncionarios M1
            INNER JOIN {company.DBName}..ComplementosBaixaRem CBR ON M1.CodMov = CBR.Remuneracao AND CBR.Ausencia = M.Ausencia
	 WHERE	M1.Funcionario = M.Funcionario AND M1.Origem IN (1, 3) AND M1.AnoReferencia = M.AnoReferencia AND M1.MesFiscalReferencia = M.MesFiscalReferencia 
			AND M1.CalculoDiferido = 0 AND M1.TipoVenc = 1 AND M1.TipoTabela = 1
	), 0.0)
, PercLayoff = ISNULL(PC.PercComplemento, 0.0) / 100
, M.CodMov
, DataAusIniEfetiva = (SELECT DataInicial FROM FuncComplementosBaixa WHERE Funcionario = M.Funcionario AND Ausencia = M.Ausencia AND CAST(FLOOR(CAST(M.DataInicial AS FLOAT)) AS DATETIME) BETWEEN CAST(FLOOR(CAST(DataInicial AS FLOAT)) AS DATETIME) and CAST(FLOOR(CAST(DataFinal AS FLOAT)) AS DATETIME))
, DataAusFimEfetiva = (SELECT DataFinal FROM FuncComplementosBaixa WHERE Funcionario = M.Funcionario AND Ausencia = M.Ausencia AND CAST(FLOOR(CAST(M.DataInicial AS FLOAT)) AS DATETIME) BETWEEN CAST(FLOOR(CAST(DataInicial AS FLOAT)) AS DATETIME) and CAST(FLOOR(CAST(DataFinal AS FLOAT)) AS DATETIME))
, PerInicial = P.DataInicio, PerFinal = P.DataFim
, M.Ausencia

FROM {company.DBName}..MovimentosFuncionarios M
    CROSS JOIN {company.DBName}..ParametrosRHP R
    INNER JOIN {company.DBName}..TiposAusencia A ON M.Ausencia = A.Ausencia AND M.CodMov = A.RemPagamento
    INNER JOIN {company.DBName}..PeriodoDetalhado P ON P.Periodo = M.Periodo and P.Ano = M.AnoReferencia and P.NumPeriodo = M.PeriodoReferencia 
	INNER JOIN {company.DBName}..Funcionarios F ON M.Funcionario = F.Codigo
    INNER JOIN {company.DBName}..Instrumentos I ON M.Instrumento = I.Instrumento
    INNER JOIN {company.DBName}..Situacoes S ON F.Situacao = S.Situacao
    LEFT JOIN (
		SELECT Ausencia, RN = ROW_NUMBER() OVER (PARTITION BY Ausencia ORDER BY NDiasInicial), PercComplemento, TipoRem = 0 FROM TiposAusenciaComplementos
	) PC ON PC.Ausencia = A.Ausencia AND PC.RN = 1 AND CASE WHEN M.CodMov = A.RemPagamento THEN 0 ELSE 1 END = PC.TipoRem

LEFT JOIN (
    SELECT M.NumProc, M.IdLinha, M.CodMov, M.Ausencia, M.Funcionario
        , Dias = COUNT(DISTINCT CAST(FLOOR(CAST(CF.Data AS FLOAT)) AS DATETIME))
        , Ini = MIN((CAST(FLOOR(CAST(CF.Data AS FLOAT)) AS DATETIME)))
        , Fim = MAX((CAST(FLOOR(CAST(CF.Data AS FLOAT)) AS DATETIME)))
      FROM {company.DBName}..MovimentosFuncionarios M 
		   INNER JOIN {company.DBName}..TiposAusencia TA ON M.CodMov = TA.RemPagamento AND M.Ausencia = TA.Ausencia
		   INNER JOIN {company.DBName}..TiposAusenciaFaltas TAF ON TAF.Ausencia = TA.Ausencia
           INNER JOIN {company.DBName}..PeriodoDetalhado PD ON M.Periodo = PD.Periodo AND PD.Ano = M.AnoReferencia AND PD.MesFiscal = M.MesFiscalReferencia
	       INNER JOIN {company.DBName}..CadastroFaltas CF ON CF.JaProcessado = 1 AND CF.Falta = TAF.Falta AND M.Funcionario = CF.Funcionario
                                        AND CF.NumProc = M.NumProc AND ((M.CalculoDiferidoActivo = 1 AND CF.DATA BETWEEN PD.DataInicio AND PD.DataFim) OR M.CalculoDiferidoActivo = 0)
						                AND CF.DATA >= (CAST(FLOOR(CAST(M.DataInicial AS FLOAT)) AS DATETIME)) 
						                AND CF.DATA < DATEADD(DAY, 1, (CAST(FLOOR(CAST(M.DataFinal AS FLOAT)) AS DATETIME)))
						                AND (DAY(CF.DATA) < 31 OR CF.ValorDescontado > 0)
     WHERE M.Origem IN (7,11,21) AND TA.Ausencia IN ('{ausencias}')
           
	GROUP BY M.NumProc, M.IdLinha, M.CodMov, M.Ausencia, M.Funcionario
	) X ON M.NumProc = X.NumProc AND M.IdLinha = X.IdLinha AND M.Funcionario = X.Funcionario AND M.CodMov = X.CodMov

WHERE M.Ano = {parameters.Ano} AND M.Origem IN (11,7,21) AND M.MesFiscal = {parameters.Mes} AND M.Ausencia IN ('{ausencias}') AND M.AnoReferencia * 100 + M.MesFiscalReferencia >= 202008 ";

                // Runs the query for this company through GetData. The rows of the returned table
                // drive the rest of the loop.
                DataTable dt = GetData(company.Codigo, strSqlAtraso);

                // Each row advances progress by an equal part of the company's share: 25 per
                // company over 10 rows gives 2.5 per row. With zero rows this is infinity, but it
                // is never used because the row loop does not run.
                double percAtraso = percCompanyConst / dt.Rows.Count;
                double parcial = 0;
                StringBuilder sbCalculo = new StringBuilder();
                foreach (DataRow row in dt.Rows)
                {
                    sbLog.Clear();

                    double dias = Convert.ToDouble(row["Dias"]);

                    // Initial values come straight from the row. Duracao and DiasPeriodo are
                    // capped at 30 days, TxSS keeps 3 decimals, and PercLayoff goes through
                    // Arredonda with 4. RMMG comes from DaRmmg using the reference year and the
                    // fiscal domicile. Duracao, DiasPeriodo and RMMG may be replaced further down,
                    // depending on the path the line takes.
                    linha = new LinhaProcApoioRetoma()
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
                        RMMG = DaRmmg(Convert.ToInt32(row["AnoReferencia"]), Convert.ToInt32(row["DomicilioFiscal"])),
                        Duracao = Math.Min(30, Convert.ToDouble(row["Dias"])),
                        PercLayoff = Convert.ToDouble(row["PercLayoff"]).Arredonda(4),
                        DiasPeriodo = Math.Min(30, Convert.ToDouble(row["DiasProcessamentoFixo30"])),
                        Remuneracao = Convert.ToString(row["CodMov"]),
                        RendMensal = Convert.ToDouble(row["RetribuicaoNormal"])
                    };

                    // The line is added to the list before its values are computed. Every later
                    // step changes the same object that is already in the list.
                    linhas.Add(linha);

                    // Reference periods up to 2020 period 9 use 2/3 and later periods use 4/5.
                    // Each range has its own reduction ceilings for each billing-drop choice.
                    // Going over a ceiling only adds a warning, and the line is still calculated.
                    if (linha.AnoRef * 100 + linha.PeriodoRef <= 202009)
                    {
                        frac = new Fraction(2, 3);
                        if (parameters.PercentagemQuebraFaturacao == PercentagemQuebraFaturacaoEnumeration.Indiferente || parameters.PercentagemQuebraFaturacao == PercentagemQuebraFaturacaoEnumeration.IgualOuSuperior75)
                        {
                            // In these periods, the Indiferente and 75% choices add a generic
                            // warning for every row without checking the percentage.
                            sbAvisos.AppendLine($"A percentagem de quebra de faturação selecionada só deverá ser utilizada a partir de Outubro.");
                        }
                        else if (parameters.PercentagemQuebraFaturacao == PercentagemQuebraFaturacaoEnumeration.IgualOuSuperior40)
                        {
                            // In these periods the ceilings are 50% for the 40% drop and 70% for
                            // the 60% drop.
                            if (linha.PercLayoff > 0.5)
                                sbAvisos.AppendLine($"A percentagem de redução PNT {linha.PercLayoff:P} para o funcionário {linha.Funcionario} é superior à permitida em {new DateTime(linha.AnoRef, linha.PeriodoRef, 1).ToString("MMMM")} considerando a quebra de faturação indicada.");
                        }
                        else if (parameters.PercentagemQuebraFaturacao == PercentagemQuebraFaturacaoEnumeration.IgualOuSuperior60)
                        {
                            if (linha.PercLayoff > 0.7)
                                sbAvisos.AppendLine($"A percentagem de redução PNT {linha.PercLayoff:P} para o funcionário {linha.Funcionario} é superior à permitida em {new DateTime(linha.AnoRef, linha.PeriodoRef, 1).ToString("MMMM")} considerando a quebra de faturação indicada.");
                        }
                    }
                    else
                    {
                        frac = new Fraction(4, 5);
                        if (parameters.PercentagemQuebraFaturacao == PercentagemQuebraFaturacaoEnumeration.Indiferente)
                        {
                            // For later periods the ceilings are 33% under Indiferente, 40% and
                            // 60% under the matching drops, and under the 75% drop either 75% or
                            // 100%, depending on the reference period.
                            if (linha.PercLayoff > 0.33)
                                sbAvisos.AppendLine($"A percentagem de redução PNT {linha.PercLayoff:P} para o funcionário {linha.Funcionario} é superior à permitida em {new DateTime(linha.AnoRef, linha.PeriodoRef, 1).ToString("MMMM")} considerando a quebra de faturação indicada.");
                        }
                        else if (parameters.PercentagemQuebraFaturacao == PercentagemQuebraFaturacaoEnumeration.IgualOuSuperior40)
                        {
                            if (linha.PercLayoff > 0.4)
                                sbAvisos.AppendLine($"A percentagem de redução PNT {linha.PercLayoff:P} para o funcionário {linha.Funcionario} é superior à permitida em {new DateTime(linha.AnoRef, linha.PeriodoRef, 1).ToString("MMMM")} considerando a quebra de faturação indicada.");
                        }
                        else if (parameters.PercentagemQuebraFaturacao == PercentagemQuebraFaturacaoEnumeration.IgualOuSuperior60)
                        {
                            if (linha.PercLayoff > 0.6)
                                sbAvisos.AppendLine($"A percentagem de redução PNT {linha.PercLayoff:P} para o funcionário {linha.Funcionario} é superior à permitida em {new DateTime(linha.AnoRef, linha.PeriodoRef, 1).ToString("MMMM")} considerando a quebra de faturação indicada.");
                        }
                        else if (parameters.PercentagemQuebraFaturacao == PercentagemQuebraFaturacaoEnumeration.IgualOuSuperior75)
                        {
                            // Example: a PercLayoff of 0.8 in reference 2021 period 6 warns with
                            // the sector-exceptions text. In 2021 period 5 it passes, because
                            // before 202106 only values above 1 warn.
                            if (linha.AnoRef * 100 + linha.PeriodoRef >= 202106)
                            {
                                if (linha.PercLayoff > 0.75)
                                    sbAvisos.AppendLine($"A percentagem de redução PNT {linha.PercLayoff:P} para o funcionário {linha.Funcionario} é superior à permitida em {new DateTime(linha.AnoRef, linha.PeriodoRef, 1).ToString("MMMM")} considerando a quebra de faturação indicada, exceto para os setores de bares, discotecas, parques recreativos e fornecimento de eventos, onde o PNT pode ser reduzido até 100%, e para os restantes setores se a redução PNT indicada abranger apenas até 75% dos trabalhadores ao serviço, pode ser reduzido até 100%.");
                            }
                            else
                            {
                                if (linha.PercLayoff > 1)
                                    sbAvisos.AppendLine($"A percentagem de redução PNT {linha.PercLayoff:P} para o funcionário {linha.Funcionario} é superior à permitida em {new DateTime(linha.AnoRef, linha.PeriodoRef, 1).ToString("MMMM")} considerando a quebra de faturação indicada.");
                            }

                            // Apart from the ceiling above, lines flagged MOE from 2021 on get a
                            // second warning above 60%. This check exists only under the 75%
                            // choice.
                            if (linha.AnoRef >= 2021 && linha.MOE && linha.PercLayoff > 0.6)
                                sbAvisos.AppendLine($"A percentagem de redução PNT {linha.PercLayoff:P} para o MOE {linha.Funcionario} é superior à permitida em {new DateTime(linha.AnoRef, linha.PeriodoRef, 1).ToString("MMMM")} (máx. 60%).");

                        }
                    }

                    // The current schedule's total hours, with the query's fallbacks, and the
                    // instrument's hours. Their ratio scales RMMG both in the part-time hour path
                    // and in the full-time PropLimHorasCompleto path.
                    double horasHorario = Convert.ToDouble(row["HorasHorario"]);
                    double horasIRT = Convert.ToDouble(row["HorasIRT"]);
                    // Part-time lines take one of two duration rules, chosen by
                    // ParciaisUsaRegraSS. Both end in FixDuracao.
                    if (linha.Parcial)
                    {
                        if (parameters.ParciaisUsaRegraSS)
                        {
                            // Both missing-date checks run, so each missing item gets its own
                            // warning. If either check fails, Duracao keeps the capped day count
                            // from the query.
                            bool ok = true;

                            if (Convert.IsDBNull(row["FaltaInicial"]) || Convert.IsDBNull(row["FaltaFinal"]))
                            {
                                sbAvisos.AppendLine($"Não foi possivel determinar as faltas associadas à ausência do funcionário {linha.Funcionario} na empresa {company.Codigo}.");
                                ok = false;
                            }

                            if (Convert.IsDBNull(row["DataAusIniEfetiva"]) || Convert.IsDBNull(row["DataAusFimEfetiva"]))
                            {
                                sbAvisos.AppendLine($"Não foi possivel determinar a ausência total para o funcionário {linha.Funcionario} na empresa {company.Codigo}.");
                                ok = false;
                            }

                            if (ok)
                            {
                                DateTime dataFalta1 = Convert.ToDateTime(row["FaltaInicial"]).Date;
                                DateTime dataFalta2 = Convert.ToDateTime(row["FaltaFinal"]).Date;
                                DateTime dataAus1 = Convert.ToDateTime(row["DataAusIniEfetiva"]).Date;
                                DateTime dataAus2 = Convert.ToDateTime(row["DataAusFimEfetiva"]).Date;

                                // An absence that starts on a Monday is moved back to Sunday and
                                // then to Saturday. Each step is taken only if the new date stays
                                // within both the effective absence start and the period start.
                                // Example: Monday 7, with the absence and the period starting on
                                // day 1, becomes Saturday 5.
                                if (dataFalta1.DayOfWeek == DayOfWeek.Monday)
                                {
                                    var dNovaData = dataFalta1.AddDays(-1);
                                    var perInicio = Convert.ToDateTime(row["PerInicial"]).Date;

                                    if (dNovaData >= dataAus1 && dNovaData >= perInicio)
                                    {
                                        dataFalta1 = dNovaData;
                                        var novaData2 = dNovaData.Date.AddDays(-1);
                                        if (novaData2 >= dataAus1 && novaData2 >= perInicio)
                                            dataFalta1 = novaData2;
                                    }
                                }

                                // The same rule applies at the end: a Friday end moves forward to
                                // Saturday and then Sunday, as long as it stays within the period
                                // end and the effective absence end.
                                if (dataFalta2.DayOfWeek == DayOfWeek.Friday)
                                {
                                    var dNovaData = dataFalta2.Date.AddDays(1);
                                    var perFim = Convert.ToDateTime(row["PerFinal"]).Date;

                                    if (dNovaData <= perFim && dNovaData <= dataAus2.Date)
                                    {
                                        dataFalta2 = dNovaData;
                                        var novaData2 = dNovaData.AddDays(1);
                                        if (novaData2 <= perFim && novaData2 <= dataAus2.Date)
                                            dataFalta2 = novaData2;
                                    }
                                }

                                // Inclusive day count, capped at 30: Saturday 5 to Sunday 13 gives
                                // 8 + 1 = 9 days.
                                linha.Duracao = Math.Min(30, (dataFalta2 - dataFalta1).Duration().Days + 1);
                            }

                            // duracao = (MAX(FaltaProc.Data) - MIN(FaltaProc.Data) + 1) corrigido com o calendáiro de períodos (Pode diferir quando a ausência envolve mais que 1 período, ou a baixa foi processada em mais que 1 período)
                        }
                        else
                        {
                            // Without instrument hours the ratio is skipped, and PercHorario keeps
                            // its existing value when it is used below.
                            if (horasIRT > 0)
                            {
                                linha.PercHorario = Math.Min(1, horasHorario / horasIRT);
                                sbLog.AppendLine($"Coeficiente horário parcial vs completo {linha.PercHorario:0.###} = {horasHorario:0.###}h horário / {horasIRT}h IRT");
                            }

                            double horasMes = 0;
                            double horasFalta = 0;
                            // Reads the total scheduled hours of the reference month, and the
                            // hours on absence days recorded for this process between the movement
                            // dates.
                            RecalculaLinhaParcialInterno(company, linha.Funcionario, linha.AnoRef, linha.PeriodoRef, linha.NumProc, Convert.ToDateTime(row["DataInicial"]), Convert.ToDateTime(row["DataFinal"]), Convert.ToString(row["Ausencia"]), out horasMes, out horasFalta);
                            // Hours are turned into days by dividing by 6. For example, 132 month
                            // hours give 22 period days, and 66 absence hours give a Duracao of
                            // 11.00, rounded to 2 places away from zero.
                            linha.DiasPeriodo = horasMes / 6.0;
                            // The minimum wage is scaled by the schedule ratio, so a ratio of 0.5
                            // turns 600 into 300 for the minimum limit computed below.
                            linha.RMMG *= linha.PercHorario;
                            linha.Duracao = Math.Round(horasFalta / 6.0, 2, MidpointRounding.AwayFromZero);
                        }
                        // FixDuracao receives the reference year and period together with the
                        // duration from whichever rule ran.
                        linha.Duracao = Extensions.FixDuracao(linha.AnoRef, linha.PeriodoRef, linha.Duracao);
                    }
                    else
                    {
                        // Full-time lines start from the capped day count returned by the query.
                        linha.Duracao = Extensions.FixDuracao(linha.AnoRef, linha.PeriodoRef, linha.Duracao);

                        // FixDuracaoFev receives the raw first and last absence dates, which may
                        // be DBNull, and may return a note that is then logged.
                        if (parameters.FixFev28)
                        {
                            String notaFev28;
                            linha.Duracao = Extensions.FixDuracaoFev(row["FaltaInicial"], row["FaltaFinal"], linha.Duracao, out notaFev28);
                            if (!string.IsNullOrWhiteSpace(notaFev28))
                                sbLog.AppendLine(notaFev28);
                        }

                        // A full-time schedule with fewer hours than the instrument scales RMMG in
                        // the same way as the part-time hour path. The ratio is capped at 1, so a
                        // longer schedule never raises RMMG.
                        if (parameters.PropLimHorasCompleto)
                        {
                            if (horasHorario != horasIRT)
                            {
                                linha.PercHorario = Math.Min(1, horasHorario / horasIRT);
                                linha.RMMG *= linha.PercHorario;
                                sbLog.AppendLine($"Coeficiente horário = {horasHorario:0.###}h horário / {horasIRT}h IRT = {linha.PercHorario:P}");
                            }
                        }
                    }

                    // From here every path shares the calculation. Example: a monthly pay of 1000
                    // over 30 period days gives 33.33 per day, and a Duracao of 15 then gives a
                    // normal pay of 500.
                    linha.RetribNormalPorDia = linha.RendMensal / linha.DiasPeriodo;
                    linha.RetribNormal = linha.RetribNormalPorDia * linha.Duracao;
                    sbLog.AppendLine($"Retribuição normal por dia = Rendimentos / dias do período = {linha.RendMensal:C2} / {linha.DiasPeriodo} = {linha.RetribNormalPorDia:C2}");
                    sbLog.AppendLine($"Retribuição normal = Retribuição normal por dia * Duração = {linha.RetribNormalPorDia:C2} * {linha.Duracao} = {linha.RetribNormal:C2}");

                    // With an RMMG of 600: 600 / 30 * 15 = 300.
                    linha.LimiteMin = linha.RMMG / linha.DiasPeriodo * linha.Duracao;
                    sbLog.AppendLine($"Limite mínimo (ou RMMG proporcional) considerado = RMMG / dias do período * duração = {linha.RMMG:C2} / {linha.DiasPeriodo} * {linha.Duracao} = {linha.LimiteMin:C2}");
                    // Three times the proportional minimum. It is taken before the cap below, so
                    // it stays 900 even if LimiteMin is later lowered to the normal pay.
                    var limit3Rmmg = linha.LimiteMin * 3;

                    // The minimum limit cannot exceed what the employee normally earns for the
                    // duration.
                    if (linha.LimiteMin > linha.RetribNormal)
                    {
                        linha.LimiteMin = linha.RetribNormal;
                        sbLog.AppendLine($"NOTA: COMO RETRIBUICAO NORMAL É MENOR QUE O RMMG ENTÃO LIMITE MINIMO CONSIDERADO É O VALOR DA RETRIBUIÇÃO NORMAL = {linha.LimiteMin:C2}");
                    }

                    // Pay for the hours still worked: 500 * (1 - 0.5) = 250.
                    linha.RetribHorasTrab = (linha.RetribNormal * (1 - linha.PercLayoff));
                    sbLog.AppendLine($"Vencimento de horas trabalhadas = Retribuição normal * % tempo trabalhado = {linha.RetribNormal:C2} * {(1 - linha.PercLayoff):P} = {linha.RetribHorasTrab:C2}");

                    // Compensation for the unworked hours uses the fraction chosen earlier: 500 *
                    // 0.5 * 2/3 = 166.67, or 200 with 4/5. It is then capped at the 3-RMMG value.
                    double valorPerc = (linha.RetribNormal * linha.PercLayoff * frac.ToDouble());
                    sbLog.AppendLine($"Valor correspondente a {frac.ToString()} das horas não trabalhadas = Retribuição normal * % lay-off * fração de horas trabalhadas = {linha.RetribNormal:C2} * {linha.PercLayoff:P} * {frac.ToString()} = {valorPerc:C2}");
                    linha.CompensacaoRetributiva = Math.Min(valorPerc, limit3Rmmg);
                    sbLog.AppendLine($"Compensação retributiva = Valor correspondente a {frac.ToString()} das horas não trabalhadas até ao máximo de 3 RMMG = Menor de {valorPerc:C2} e {limit3Rmmg:C2} = {linha.CompensacaoRetributiva:C2}");
                    var sum0 = linha.RetribHorasTrab + linha.CompensacaoRetributiva;
                    sbLog.AppendLine($"Valor total de horas trabalhadas + compensação horas não trabalhadas = {linha.RetribHorasTrab:C2} + {linha.CompensacaoRetributiva:C2} = {sum0:C2}");
                    double compEmpLimited = 0;
                    // If worked pay plus compensation falls below the minimum limit, the gap is
                    // added as a separate amount: a sum of 250 against a limit of 300 adds 50.
                    if (sum0 < linha.LimiteMin)
                    {
                        compEmpLimited = linha.LimiteMin - sum0;
                        sbLog.AppendLine($"Como valor anterior é menor que salário mínimo então é adicionada compensação da diferença => {linha.LimiteMin:C2} - {sum0:C2} = {compEmpLimited:C2}");
                    }

                    // Reset before the year rules, because only some of their branches assign it.
                    linha.CompensacaoRetribAdicional = 0;
                    // Aplica novas condições a partir do Retoma 2020 V4 (20/12/2020)
                    // - Caso a quebra de faturação seja igual ou superior a 75%;
                    // - Redução do PNT superior a 60%;
                    // - Vencimento com a redução de PNT inferior a 88% do vencimento normal.
                    // Como a alínea ii) do nº 1 e o nº 2 do artigo 45º do decreto-lei 10-J/2020 aplica-se à compensação retributiva,
                    // na perspetiva de mitigar os efeitos negativos da redução do PNT e garantir assim um rendimento acima do RMMG.

                    // Estas condições deixam de ser aplicadas para o próximo Retoma 2021 V1 (03/01/2021), pois a retribuição base passa a ser
                    // 40%, no entanto devemos aplicar uma compensação para que seja garantido a retribuição base iliquída de 3 RMMG.
                    if (linha.AnoRef == 2020)
                    {
                        // Example: RetribNormal 500, PercLayoff 0.7 and fraction 4/5 give a
                        // compensation of 280 and a worked pay of 150, for a sum of 430. 88% of
                        // 500 is 440, so the gap is 10. The 3-RMMG room is 900 - 280 = 620. The
                        // smaller of the two, 10, is added.
                        if (parameters.PercentagemQuebraFaturacao == PercentagemQuebraFaturacaoEnumeration.IgualOuSuperior75 && linha.PercLayoff > 0.6)
                        {
                            // 88% vencimento base/líquido
                            var valorDif = Math.Max(linha.RetribNormal * 0.88 - (sum0 + compEmpLimited), 0).Arredonda(2);
                            // máximo 3 rmmg
                            var valorRmmg = Math.Max(limit3Rmmg - linha.CompensacaoRetributiva - compEmpLimited, 0).Arredonda(2);

                            // usa o máximo do menor
                            linha.CompensacaoRetribAdicional = Math.Min(valorDif, valorRmmg).Arredonda(2);
                            if (linha.CompensacaoRetribAdicional > 0)
                            {
                                sbLog.AppendLine($"Como quebra faturação é igual ou superior a 75% e redução do PNT > 60 então foi considerada compensação adicional de {linha.CompensacaoRetribAdicional:C2} para cumprir 88% do vencimento ({linha.RetribNormal * 0.88:C2}) até ao máximo de 3 RMMG.");
                            }
                        }
                    }
                    // 2021 V1
                    else if (linha.AnoRef >= 2021)
                    {
                        // The target is the smaller of 3 RMMG and the normal pay. Example: with
                        // 4/5, a worked pay of 250 plus a compensation of 200 gives 450, no
                        // minimum top-up is needed, and 500 - 450 = 50 is added.
                        var limite = Math.Min(limit3Rmmg, linha.RetribNormal);
                        if (sum0 + compEmpLimited < limite)
                        {
                            // adicional para garantir remuneração bilíquida de 3 RMMG
                            linha.CompensacaoRetribAdicional = (limite - (sum0 + compEmpLimited)).Arredonda(2);
                        }
                        if (linha.CompensacaoRetribAdicional > 0)
                        {
                            sbLog.AppendLine($"Foi considerada compensação adicional de {linha.CompensacaoRetribAdicional:C2} para cumprir a retribuição normal iliquída até 3 RMMG.");
                        }
                    }


                    // NovoValor leaves out the pay for worked hours: in the 2021 example it is 200
                    // + 0 + 50 = 250.
                    linha.NovoValor = linha.CompensacaoRetributiva + compEmpLimited + linha.CompensacaoRetribAdicional;

                    // Notas receives only this row's explanation, because sbLog is cleared at the
                    // start of the next row.
                    linha.Notas = sbLog.ToString();

                    // Reports the company's starting progress plus the rows done before this one,
                    // because parcial is incremented after it is read. With 25 per company and 2.5
                    // per row, the second company's rows report 25, 27, 30 and so on after
                    // truncation to int.
                    progress.Invoke(this, new ProgressChangedEventArgs((int)(totalProcessado + (percAtraso * parcial++)), company));
                }

                // Moves progress to the end of the company's share before the cancellation check.
                totalProcessado += percCompanyConst;
                progress.Invoke(this, new ProgressChangedEventArgs((int)totalProcessado, company));
                // Cancellation is seen only between companies. The exception discards any lines
                // already built.
                if (cancelArgs.Cancel)
                    throw new OperationCanceledException();
            }

            // Warnings from all companies, in the order they arose.
            avisos = sbAvisos.ToString();

            return linhas;
        }

        /// <summary>
        /// Passes a LinhaProcLayoff's employee, reference year, reference period and process number
        /// to the shared hour calculation.
        /// </summary>
        private void RecalculaLinhaParcial(Company company, LinhaProcLayoff linha, DateTime DataInicioAus, DateTime DataFimAus, string ausencia, out double horasMes, out double horasFalta)
        {
            RecalculaLinhaParcialInterno(company, linha.Funcionario, linha.AnoRef, linha.PeriodoRef, linha.NumProc, DataInicioAus, DataFimAus, ausencia, out horasMes, out horasFalta);
        }

        /// <summary>
        /// For one employee's reference month, returns the scheduled hours of every calendar day in
        /// horasMes and the hours of the days absent under this absence code in horasFalta. Both
        /// are computed by one SQL batch. The employee and absence code have their single quotes
        /// doubled, and the dates go through ToSql.
        /// </summary>
        private void RecalculaLinhaParcialInterno(Company company, string Funcionario, int AnoRef, int PeriodoRef, int NumProc, DateTime DataInicioAus, DateTime DataFimAus, string ausencia, out double horasMes, out double horasFalta)
        {
            // Starts on the first of the month (style 105 reads dd-mm-yyyy) and picks the latest
            // schedule starting on or before that day, or else the earliest one. The loop adds
            // each day's hours until the month changes, mapping weekday number 1 to Horas7 and 2–7
            // to Horas1–Horas6; the number follows the session's DATEFIRST. A day's hours also
            // count toward HorasFalta when an origin-11 absence with the same process number falls
            // on it between the absence dates.
            string query = $@"
DECLARE @Ano INT;           SET @Ano = {AnoRef};
DECLARE @Mes INT;           SET @Mes = {PeriodoRef};
DECLARE @Func NVARCHAR(50); SET @Func = '{Funcionario?.Replace("'", "''")}';
DECLARE @AusIni DATETIME;   SET @AusIni = '{DataInicioAus.ToSql()}';
DECLARE @AusFim DATETIME;   SET @AusFim = '{DataFimAus.ToSql()}';
DECLARE @NProc INT;         SET @NProc = {NumProc};
DECLARE @Aus NVARCHAR(20);  SET @Aus = '{ausencia?.Replace("'", "''")}'

DECLARE @Data DATETIME;     SET @Data = CONVERT(datetime, ('01-' + CAST(@Mes AS varchar) + '-' + CAST(@Ano AS varchar)), 105)
DECLARE @Horario NVARCHAR(6); SET @Horario = ISNULL((SELECT TOP 1 FH.HORARIO FROM {company.DBName}..FuncHorarios FH WHERE FH.Funcionario = @Func AND FH.DataInicio <= @Data ORDER BY FH.DataInicio DESC), (SELECT TOP 1 FH.HORARIO FROM {company.DBName}..FuncHorarios FH WHERE FH.Funcionario = @Func ORDER BY FH.DataInicio))

DECLARE @HorasDIA FLOAT;
DECLARE @Horas FLOAT;       SET @Horas = 0;
DECLARE @HorasFalta FLOAT;  SET @HorasFalta = 0;

WHILE MONTH(@Data) = @Mes
BEGIN
	SET @HorasDIA = (SELECT CASE DATEPART(DW, @Data) WHEN 1 THEN Horas7 WHEN 2 THEN Horas1 WHEN 3 THEN Horas2 WHEN 4 THEN Horas3 WHEN 5 THEN Horas4 WHEN 6 THEN Horas5 WHEN 7 THEN Horas6 ELSE TotalHoras / 5 END FROM {company.DBName}..HorariosTrabalho H WHERE H.Horario = @Horario)
	SET @Horas = @Horas + @HorasDIA
	IF EXISTS(SELECT * FROM {company.DBName}..CadastroFaltas CF INNER JOIN {company.DBName}..TiposAusenciaFaltas TAF ON CF.Falta = TAF.Falta AND TAF.Ausencia = @Aus WHERE CF.Funcionario = @Func AND CF.NumProc = @NProc AND CF.ORIGEM = 11 AND CF.Data = @Data AND CF.DATA BETWEEN @AusIni AND @AusFim )
	BEGIN
		SET @HorasFalta = @HorasFalta + @HorasDIA
	END
	SET @Data = DATEADD(DAY, 1, @Data)
END
SELECT HorasMes = @Horas, HorasFalta = @HorasFalta ";
            DataTable dt = GetData(company.Codigo, query);
            // The batch ends in a single SELECT of two variables, so only one row is read: column
            // 0 holds the month hours and column 1 the absence hours.
            DataRow row = dt.Rows[0];
            horasMes = Convert.ToDouble(row[0]);
            horasFalta = Convert.ToDouble(row[1]);
        }
    }
}
