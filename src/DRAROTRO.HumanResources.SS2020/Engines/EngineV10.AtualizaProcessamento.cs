/*
 * Applies recalculated Social Security figures to existing payroll processings through the ERP
 * engine. AtualizaProcessamento groups the incoming lines by company and then by processing
 * number. For each processing it opens a transaction, edits the processing and overwrites the
 * matching remuneration lines with the new durations and values. It then recalculates if needed,
 * restores saved contribution values, recomputes the employer Social Security charge at a reduced
 * rate and saves. A failed processing is rolled back and its error collected, while a cancellation
 * aborts at once. RecalculaLinhaParcial turns an employee's scheduled and absent hours for a month
 * into day equivalents at 6 hours per day.
 */
using System;
using System.Collections.Generic;
using DRAROTRO.HumanResources.SS2020.Entities;
using ErpBS100;
using System.Linq;
using StdBE100;
using RhpBE100;
using System.ComponentModel;
using System.Text;
using System.Diagnostics;
using System.Data;
using StdPlatBS100;
using BasBE100;

namespace DRAROTRO.HumanResources.SS2020.Engines
{
    public partial class EngineV10 : EngineBase
    {

        /// <summary>
        /// Sets RMMGDia, Duracao and RetribNormalDia on the line from one SQL query, using 6 hours
        /// as one day. For example, 168 month hours and 24 absence hours give 28 equivalent days
        /// and a Duracao of 4.00, so an Rmmg of 665 gives an RMMGDia of 23.75.
        /// </summary>
        private void RecalculaLinhaParcial(ErpBS100.ErpBS motor, Entities.Company company, Processamento linha, DateTime DataInicioAus, DateTime DataFimAus, Double Rmmg)
        {
            // The script starts at day 1 of the reference month, built with style 105 as
            // dd-mm-yyyy, and uses the schedule in force on that date. Each day of the month adds
            // that weekday's hours; weekday 1 maps to Horas7 and 2 to Horas1. A day also counts as
            // absence only if CadastroFaltas has an origin 11 row for this employee and processing
            // on that date, inside the absence range. Quotes in the employee code are doubled
            // before being placed in the literal.
            string query = string.Format(@"
DECLARE @Ano INT;           SET @Ano = {1};
DECLARE @Mes INT;           SET @Mes = {2};
DECLARE @Func NVARCHAR(50); SET @Func = '{3}';
DECLARE @AusIni DATETIME;   SET @AusIni = '{4}';
DECLARE @AusFim DATETIME;   SET @AusFim = '{5}';
DECLARE @NProc INT;         SET @NProc = {6};

DECLARE @Data DATETIME;     SET @Data = CONVERT(datetime, ('01-' + CAST(@Mes AS varchar) + '-' + CAST(@Ano AS varchar)), 105)
DECLARE @Horario NVARCHAR(6); SET @Horario = (SELECT TOP 1 FH.HORARIO FROM {0}..FuncHorarios FH WHERE FH.Funcionario = @Func AND FH.DataInicio <= @Data ORDER BY FH.DataInicio DESC)

DECLARE @HorasDIA FLOAT;
DECLARE @Horas FLOAT;       SET @Horas = 0;
DECLARE @HorasFalta FLOAT;  SET @HorasFalta = 0;

WHILE MONTH(@Data) = @Mes
BEGIN
	SET @HorasDIA = (SELECT CASE DATEPART(DW, @Data) WHEN 1 THEN Horas7 WHEN 2 THEN Horas1 WHEN 3 THEN Horas2 WHEN 4 THEN Horas3 WHEN 5 THEN Horas4 WHEN 6 THEN Horas5 WHEN 7 THEN Horas6 ELSE TotalHoras / 5 END FROM {0}..HorariosTrabalho H WHERE H.Horario = @Horario)
	SET @Horas = @Horas + @HorasDIA
	IF EXISTS(SELECT * FROM {0}..CadastroFaltas WHERE Funcionario = @Func AND NumProc = @NProc AND ORIGEM = 11 AND Data = @Data AND DATA BETWEEN @AusIni AND @AusFim )
	BEGIN
		SET @HorasFalta = @HorasFalta + @HorasDIA
	END
	SET @Data = DATEADD(DAY, 1, @Data)
END
SELECT HorasMes = @Horas, HorasFalta = @HorasFalta ",
company.DBName,
linha.AnoRef,
linha.PeriodoRef,
(linha.Funcionario ?? string.Empty).Replace("'", "''"),
DataInicioAus.ToSql(),
DataFimAus.ToSql(),
linha.NumProc);

            // The query returns one row: column 0 holds the month hours and column 1 the absence
            // hours.
            StdBELista result = motor.Consulta(query);
            double HorasMes = Convert.ToDouble(result.Valor(0));
            double HorasFalta = Convert.ToDouble(result.Valor(1));
            linha.RMMGDia = Rmmg / (HorasMes / 6);
            // Absence hours become days rounded to two decimals, with midpoints rounded away from
            // zero; 14 hours give 2.3333, stored as 2.33.
            linha.Duracao = Math.Round(HorasFalta / 6, 2, MidpointRounding.AwayFromZero);
            linha.RetribNormalDia = (linha.RetribNormal) / (HorasMes / 6);
            // The explanation is appended to any notes the line already has, so repeated calls add
            // repeated text.
            linha.Notas += string.Format("RMMG por dia = {0:N2} RMMG / equiv. dias do mês ({1:0.###} total horas mês / 6 horas)\n", Rmmg, HorasMes)
                + string.Format("Dias = {0:0.###}h falta / 6 horas\n", HorasFalta, Rmmg, HorasMes)
                + string.Format("Limite mínimo = {0:0.###} dias X {1:0.###} RMMG dia X {2:0.###} Coeficiente\n", linha.Duracao, linha.RMMGDia, linha.PercHorario)
                + "Considera-se 6h parcial => 1 dia Seg. Social";
        }

        /// <summary>
        /// Each processing is committed or rolled back on its own, so one failing processing does
        /// not undo the others. The percSS value lowers the employer Social Security rate, and
        /// aplicaLimite lets the new values replace the line amounts.
        /// </summary>
        public override void AtualizaProcessamento(IEnumerable<ILinhaProcessamento> processamentos, bool aplicaLimite, decimal percSS, ProgressChangedEventHandler progress, System.ComponentModel.CancelEventArgs cancelArgs)
        {
            var agrupadosEmpresa = processamentos.GroupBy(r => r.Empresa);
            StringBuilder sb = new StringBuilder();
            // A processing with n lines advances the step counter n + 3 times, so four steps per
            // line is exact when each processing has one line.
            int total = processamentos.Count() * 4;
            int passo = 0;
            int errosProc = 0;
            foreach (var empresa in agrupadosEmpresa)
            {
                var motor = MotorLE(empresa.Key);
                motor.DSO.Plat.Cache.Clear("");
                // Runs once per company, before any processing of that company is edited.
                CheckCreateValorISSField(empresa.Key);
                foreach (var proc in empresa.GroupBy(r => r.NumProc))
                {
                    passo++;
                    progress(this, new ProgressChangedEventArgs((int)(passo * 100.0 / total), empresa.Key));
                    if (cancelArgs.Cancel)
                        throw new OperationCanceledException();
                    // The transaction covers the whole edit of one processing; TerminaTransaccao
                    // commits it at the end and the catch block undoes it.
                    motor.IniciaTransaccao();
                    try
                    {
                        int NumProc = proc.Key;
                        // A null result is handled further down by throwing "não encontrado",
                        // which rolls back and records the error.
                        var existente = motor.RecursosHumanos.Processamento.EditaProcessamento(NumProc, true);
                        // A processing that pays end-of-contract amounts is forced to the Final
                        // type before anything else changes.
                        if (existente != null && existente.VencimentoFimContrato && existente.TipoProcessamento != TipoProc.Final)
                        {
                            existente.TipoProcessamento = TipoProc.Final;
                        }
                        passo++;
                        progress(this, new ProgressChangedEventArgs((int)(passo * 100.0 / total), null));
                        if (cancelArgs.Cancel)
                            throw new OperationCanceledException();
                        if (existente != null)
                        {
                            // A direct SQL update on the processing's movement rows, run before
                            // the processing object is saved.
                            motor.DSO.Plat.Registos.ExecutaComando(string.Format("UPDATE MovimentosFuncionarios SET AnoReferencia = AnoReferencia + 10 WHERE NumProc = {0}", NumProc));
                            List<RhpBEProcRemuneracao> recalcular = new List<RhpBEProcRemuneracao>();
                            List<RhpBEProcRemuneracao> reverterOrigem = new List<RhpBEProcRemuneracao>();
                            foreach (var rem in existente.Remuneracoes)
                            {
                                // Calculated absence lines already flagged as changed have their
                                // Social Security values parked in the IT fields and are marked
                                // Manual. They get those values and the Calculada origin back
                                // after any recalculation, unless an incoming line targets them.
                                if (!string.IsNullOrWhiteSpace(rem.Ausencia) && rem.AlteradoVBA && rem.Origem == OrigemDados.Calculada)
                                {
                                    reverterOrigem.Add(rem);
                                    rem.ValorITFunc = rem.ValorSegSocialFunc;
                                    rem.ValorITEntPat = rem.ValorSegSocialEntPat;
                                    rem.Origem = OrigemDados.Manual;
                                }
                            }
                            // actualiza remuneracoes
                            bool teveAlteracaoLimite = false;
                            // This cancels out the first increment inside the loop, so a
                            // processing's lines count one step fewer than their number.
                            passo--;
                            foreach (var linhaProc in proc)
                            {
                                passo++;
                                // A line matches only on remuneration code, line id and reference
                                // year and period together; incoming lines with no match are
                                // skipped silently.
                                var linha = existente.Remuneracoes.FirstOrDefault(r => r.Remuneracao == linhaProc.Remuneracao && r.IDLinha == linhaProc.IdLinha && r.AnoReferencia == linhaProc.AnoRef && r.PeriodoReferencia == linhaProc.PeriodoRef);
                                if (linha != null)
                                {
                                    // An incoming line keeps its new values, so it must not be
                                    // restored from the parked IT values later.
                                    if (reverterOrigem.Contains(linha))
                                    {
                                        reverterOrigem.Remove(linha);
                                    }
                                    recalcular.Add(linha);
                                    // Amounts are compared at two decimals, so 100.004 against
                                    // 100.001 is no change and the line value stays as is.
                                    if (aplicaLimite && Math.Round(linha.Valor, 2) != Math.Round(linhaProc.NovoValor, 2))
                                    {
                                        teveAlteracaoLimite = true;
                                        linha.Valor = linhaProc.NovoValor;
                                        linha.ValorIliquido = linhaProc.NovoValor;
                                        linha.ValorIliquidoEfectivo = linhaProc.NovoValor;
                                        linha.ValorIntroducao = linhaProc.NovoValor;
                                        linha.ValorUnitario = linhaProc.NovoValor;
                                    }
                                    linha.Unidades = (float)linhaProc.DuracaoSegSocial;
                                    linha.UnidadesLiquido = (float)linhaProc.DuracaoSegSocial;
                                    linha.AlteradoVBA = true;
                                    linha.Tipo = RhpBETipos.TipoLinhaEx.Remuneracao;
                                    linha.Origem = OrigemDados.Manual;
                                    // Both ISS fields are cleared on every matched line, so an old
                                    // compensation never survives when the new one is zero or
                                    // belongs to the other origin.
                                    if (linha.CamposUtil.Existe("CDU_ValorISSEP"))
                                        linha.CamposUtil["CDU_ValorISSEP"].Valor = 0;
                                    if (linha.CamposUtil.Existe("CDU_ValorISSEPAF"))
                                        linha.CamposUtil["CDU_ValorISSEPAF"].Valor = 0;
                                    // The compensation goes to CDU_ValorISSEP for normal-work
                                    // lines and to CDU_ValorISSEPAF for family-support lines;
                                    // other origins store none.
                                    if (linhaProc.CompensacaoRetribAdicional != 0.0)
                                    {
                                        if (linhaProc.OrigemLinha == OrigemLinha.TrabNormal)
                                        {
                                            StdBECampo campo = linha.CamposUtil["CDU_ValorISSEP"];
                                            if (campo != null)
                                                campo.Valor = linhaProc.CompensacaoRetribAdicional;
                                        }
                                        else if (linhaProc.OrigemLinha == OrigemLinha.ApoioFamilia)
                                        {
                                            StdBECampo campo = linha.CamposUtil["CDU_ValorISSEPAF"];
                                            if (campo != null)
                                                campo.Valor = linhaProc.CompensacaoRetribAdicional;
                                        }
                                    }
                                }
                            }

                            // Records each line's subject amount and employer contribution before
                            // a possible Calcula, so values the recalculation did not need to
                            // change can be put back.
                            List<Tuple<RhpBEProcRemuneracao, double, double>> temp = new List<Tuple<RhpBEProcRemuneracao, double, double>>();
                            foreach (var rem in existente.Remuneracoes)
                            {
                                temp.Add(new Tuple<RhpBEProcRemuneracao, double, double>(rem, rem.ValorSujeitoSegSocial, rem.ValorSegSocialEntPat));
                            }

                            if (!teveAlteracaoLimite)
                            {
                                // Without a value change, an existing origin 23 movement on the
                                // processing also forces a full recalculation. Count(*) returns
                                // one row, and the NoFim check only guards its read.
                                var existeLinhaExtra = motor.Consulta(string.Format("Select Count(*) from MovimentosFuncionarios Where NumProc = {0} And origem = 23", NumProc));
                                if (!existeLinhaExtra.NoFim())
                                {
                                    teveAlteracaoLimite = Convert.ToInt32(existeLinhaExtra.Valor(0)) > 0;
                                }
                            }
                            if (teveAlteracaoLimite)
                            {
                                // para recalcular todos os valores e rubricas que dependem de ter limite e diminuiu o valor total.
                                existente.Recalcular = true;
                                // Recalcular set to true makes Calcula rework every amount that
                                // depends on the limit, not only the edited lines.
                                motor.RecursosHumanos.Processamento.Calcula(existente);
                            }
                            // repor calculos
                            temp.ForEach(r =>
                            {
                                // The employer contribution is restored only where the subject
                                // amount came out unchanged; lines whose base moved keep the
                                // recalculated value.
                                if (r.Item1.ValorSujeitoSegSocial == r.Item2)
                                {
                                    r.Item1.ValorSegSocialEntPat = r.Item3;
                                }
                            });

                            foreach (var rem in reverterOrigem)
                            {
                                rem.ValorSegSocialFunc = rem.ValorITFunc;
                                rem.ValorSegSocialEntPat = rem.ValorITEntPat;
                                rem.Origem = OrigemDados.Calculada;
                            }

                            passo++;
                            progress(this, new ProgressChangedEventArgs((int)(passo * 100.0 / total), null));
                            if (cancelArgs.Cancel)
                                throw new OperationCanceledException();
                            // recalcular seguranca social.
                            foreach (var rem in recalcular)
                            {
                                // The rate is taken from the contribution history at the
                                // processing date and rounded to two decimals, then cut by percSS
                                // percent. For example, 23.75 with percSS 50 gives 11.875, rounded
                                // to one decimal as 11.9; with percSS 0 it stays 23.75. When the
                                // history lookup fails, the line keeps its current employer value.
                                string ss = existente.SegurancaSocial;
                                DateTime dataCalc = existente.DataProcessamento;
                                double taxa, totalDesc;
                                if (!string.IsNullOrWhiteSpace(ss) && motor.RecursosHumanos.SegurancaSocial.DaDescontosHistorico(ss, dataCalc, out taxa, out totalDesc))
                                {
                                    taxa = Math.Round(taxa, 2);
                                    // especificidade SS2019
                                    taxa -= taxa * Convert.ToDouble(percSS) / 100.0;
                                    taxa = Math.Round(taxa, percSS > 0 ? 1 : 2, MidpointRounding.AwayFromZero);
                                    // FIM
                                    double valorISS = 0;
                                    if (rem.CamposUtil.Existe("CDU_ValorISSEP"))
                                        valorISS = Plataforma.Utils.FDbl(rem.CamposUtil["CDU_ValorISSEP"].Valor);
                                    if (rem.CamposUtil.Existe("CDU_ValorISSEPAF"))
                                        valorISS += Plataforma.Utils.FDbl(rem.CamposUtil["CDU_ValorISSEPAF"].Valor);
                                    // The ISS compensation is taken off the base first: a subject
                                    // amount of 1000 with 200 of compensation at 11.9% gives 95.2.
                                    double valorEnc = (rem.ValorSujeitoSegSocial - valorISS) * taxa / 100.0;
                                    rem.ValorSegSocialEntPat = valorEnc;

                                    // actualiza encargos segurança social na ficha
                                    string codDescSS = motor.RecursosHumanos.Params.CodSegSocial;
                                    RhpBEProcDesconto encargo = null;
                                    // With deferred calculation the charge is looked up for the
                                    // line's own reference period; otherwise it is the charge of
                                    // the processing's own year and processed period.
                                    if (existente.CalculoDiferidoAtivo)
                                    {
                                        encargo = existente.Descontos.FirstOrDefault(d => d.Desconto == codDescSS && d.AnoReferencia == rem.AnoReferencia && d.PeriodoReferencia == rem.PeriodoReferencia);
                                    }
                                    else
                                    {
                                        encargo = existente.Descontos.FirstOrDefault(d => d.Desconto == codDescSS && d.AnoReferencia == existente.Ano && d.PeriodoReferencia == existente.NumPeriodoProcessado);
                                    }
                                    // The charge is replaced by the sum of employer contributions
                                    // over remunerations and overtime, limited to the line's
                                    // period under deferred calculation. It is recomputed once per
                                    // recalculated line, so lines of the same period end with the
                                    // same total.
                                    if (encargo != null)
                                    {
                                        double totalEncargo = 0;
                                        if (existente.CalculoDiferidoAtivo)
                                        {
                                            totalEncargo = existente.Remuneracoes.Where(r => r.AnoReferencia == rem.AnoReferencia && r.PeriodoReferencia == rem.PeriodoReferencia).Sum(r => r.ValorSegSocialEntPat)
                                                + existente.HorasExtra.Where(r => r.AnoReferencia == rem.AnoReferencia && r.PeriodoReferencia == rem.PeriodoReferencia).Sum(r => r.ValorSegSocialEntPat);
                                        }
                                        else
                                        {
                                            totalEncargo = existente.Remuneracoes.Sum(r => r.ValorSegSocialEntPat)
                                                + existente.HorasExtra.Sum(r => r.ValorSegSocialEntPat);
                                        }
                                        encargo.ValorEmpresa = totalEncargo;
                                    }
                                }
                            }
                            foreach (var rem in recalcular)
                            {
                                // A gross value of exactly zero is set to 1e-10 before the line's
                                // origin goes back to Calculada.
                                if (rem.ValorIliquido == 0.0)
                                {
                                    rem.ValorIliquido = 0.0000000001;
                                }
                                rem.Origem = OrigemDados.Calculada;
                            }
                            // Situation data is read from the first incoming line of the
                            // processing, so all its lines are taken to share one situation.
                            var processamento = proc.First();
                            // For situation types 2 and above, the type attribute is set to 0
                            // while the processing is saved and then set back to the original
                            // value.
                            if (processamento.TipoSituacao >= 2)
                            {
                                motor.RecursosHumanos.Situacoes.ActualizaValorAtributo(processamento.Situacao, "Tipo", 0);
                                motor.RecursosHumanos.Processamento.Actualiza(existente);
                                motor.RecursosHumanos.Situacoes.ActualizaValorAtributo(processamento.Situacao, "Tipo", processamento.TipoSituacao);
                            }
                            else
                            {
                                motor.RecursosHumanos.Processamento.Actualiza(existente);
                            }

                            passo++;
                            progress(this, new ProgressChangedEventArgs((int)(passo * 100.0 / total), null));
                            if (cancelArgs.Cancel)
                                throw new OperationCanceledException();
                        }
                        else
                            throw new Exception(string.Format("Processamento {0} não encontrado.", NumProc));

                        motor.TerminaTransaccao();
                    }
                    catch (Exception ex)
                    {
                        motor.DesfazTransaccao();
                        // A cancellation is rethrown after the rollback and stops all remaining
                        // work; any other error is logged, collected and the next processing
                        // continues.
                        if (ex is OperationCanceledException)
                            throw;
                        Trace.TraceError(string.Format("{0} - Erro ao processar no funcionário {1}: {2}", empresa.Key, proc.FirstOrDefault().Funcionario, ex.Message));
                        sb.AppendLine(string.Format("{0} - Erro ao processar no funcionário {1}: {2}", empresa.Key, proc.FirstOrDefault().Funcionario, ex.Message));
                        errosProc++;
                    }
                }
            }
            // All collected messages are raised together only after every company has been
            // handled; processings already committed stay saved.
            if (errosProc > 0)
            {
                throw new Exception(sb.ToString());
            }
        }
    }
}
