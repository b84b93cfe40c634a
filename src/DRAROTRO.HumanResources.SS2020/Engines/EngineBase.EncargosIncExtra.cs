/*
 * Processes a set of salary movements, grouping them by company, employee, reference period and
 * nature, and rewrites the employer social security charge on each movement line. The method
 * adjusts that employee's CadastroSegSocial lines for the processing month in memory through
 * LinhaCadastroSegSocial.MoveValorParaTaxaReduzida, moves negative balances into the current
 * month, and deletes or renames emptied lines. It then sends one SQL batch per employee through
 * UpdateData and finally calls FixEncargosCBL for each company. ListaLinhasCadastro loads the
 * lines of one employee for one map month. Cancellation always propagates, while other failures
 * abort the current company, are collected, and are rethrown together at the end.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace DRAROTRO.HumanResources.SS2020.Engines
{
    public abstract partial class EngineBase
    {
        public virtual void RemoveEncargosSegSocialIncExtra(Entities.RemoveIsencoesIncExtraParameters parameters, System.ComponentModel.ProgressChangedEventHandler progress, System.ComponentModel.CancelEventArgs cancelArgs)
        {
            var total = 100.0 / parameters.Movimentos.Count();
            var errosGeral = new StringBuilder();
            var nErros = 0;
            var estado = 0.00;
            // Progress step per movement. Each employee adds this times their movement count, so
            // the total reaches 100 after the last one; with 4 movements the step is 25, and an
            // employee with 3 movements advances progress by 75.
            double toAdd = 100.0 / parameters.Movimentos.Count();
            // Map month as a four-digit year and two-digit month; it selects the CadastroSegSocial
            // lines and is passed to GetListUpdate.
            var mesMapa = $"{parameters.Ano:0000}{parameters.Mes:00}";
            var dateHelper = new DateTime(parameters.Ano, parameters.Mes, 1);
            // AddMonths handles the year rollover, so January of one year yields December of the
            // year before.
            var mesMapaAnterior = dateHelper.AddMonths(-1).ToString("yyyyMM");

            foreach (var grupoEmpresa in parameters.Movimentos.GroupBy(m => m.Empresa))
            {
                Entities.Company empresa = new Entities.Company()
                {
                    Codigo = grupoEmpresa.Key
                };

                try
                {
                    foreach (var grupoFuncionario in grupoEmpresa.GroupBy(m => m.Funcionario))
                    {
                        try
                        {

                            var sb = new StringBuilder();
                            // Loaded once per employee; every later adjustment mutates this list
                            // in memory, and GetListUpdate turns it into SQL at the end.
                            var linhasExistentes = ListaLinhasCadastro(empresa, grupoFuncionario.Key, mesMapa);

                            foreach (var grupoPorPeriodo in grupoFuncionario.GroupBy(m => new Tuple<int, int>(m.AnoRef, m.MesRef)))
                            {
                                string mesMapaEncargo = $"{grupoPorPeriodo.Key.Item1:0000}{grupoPorPeriodo.Key.Item2:00}";

                                foreach (var grupoPorNatureza in grupoPorPeriodo.GroupBy(m => m.Natureza))
                                {

                                    // The first movement of the group supplies DataInicial,
                                    // DataFinal, MesRef and both percentages for the whole group,
                                    // so these are taken as shared by every movement of the same
                                    // period and nature.
                                    var movimento = grupoPorNatureza.FirstOrDefault();

                                    dateHelper = movimento.DataInicial;

                                    // When DataInicial falls in a month other than the reference
                                    // month, the value is split between two months in the else
                                    // branch instead of booked whole.
                                    bool naoMesCompleto = dateHelper.Month != movimento.MesRef;

                                    if (naoMesCompleto == false)
                                    {
                                        double diasTrabalho = 0;

                                        // Only natures "P" and "2" receive days; any other nature
                                        // passes zero days to MoveValorParaTaxaReduzida.
                                        if (movimento.Natureza == "P" || movimento.Natureza == "2")
                                        {
                                            var registosParciaisNoPeriodo = linhasExistentes.FirstOrDefault(l => l.Natureza == grupoPorNatureza.Key && l.DataRemuneracao == $"{grupoPorPeriodo.Key.Item1:0000}{grupoPorPeriodo.Key.Item2:00}");

                                            if (registosParciaisNoPeriodo != null)
                                            {
                                                diasTrabalho = ((double)movimento.Fracao * registosParciaisNoPeriodo.DiasTrabalho);
                                                // Rounds the prorated days up to the next half day.
                                                // For example, fraction 0.3 of 11 days is 3.3,
                                                // doubled to 6.6, ceiling 7, halved to 3.5; fraction
                                                // 0.5 of 15 days gives 7.5, which is unchanged.
                                                diasTrabalho = (Math.Round(Math.Ceiling(Math.Round(diasTrabalho, 3) * 2), MidpointRounding.AwayFromZero) / 2);
                                            }
                                        }

                                        var valorTratar = 0m;

                                        foreach (var mov in grupoPorNatureza)
                                        {
                                            // Subject value times fraction, plus the share of
                                            // absences from other months scaled by
                                            // ValorSujeito/Valor. For example, 100 × 0.5 + 20 ×
                                            // 100 / 200 × 0.5 = 55. A zero Valor throws a decimal
                                            // division error, which the employee catch wraps.
                                            valorTratar += mov.ValorSujeito * mov.Fracao + (decimal)mov.ValorFaltasOutrosMeses * mov.ValorSujeito / mov.Valor * mov.Fracao;

                                            // Only movements with a non-negative IdLinha get their
                                            // charge rewritten here; the split branch below writes
                                            // every movement without this check.
                                            if (mov.IdLinha >= 0)
                                            {
                                                // Invariant formatting keeps a dot as the decimal
                                                // separator in the SQL text, and single quotes in
                                                // CodMov are doubled.
                                                sb.AppendLine(string.Format(System.Globalization.NumberFormatInfo.InvariantInfo, "UPDATE MovimentosFuncionarios SET ValorSegSocialEntPatronal = {0} WHERE NumProc = {1} AND IdLinha = {2} AND CodMov = '{3}'",
                                                    mov.NovoEncargoTotal, mov.NumProc, mov.IdLinha, mov.Remuneracao?.Replace("'", "''")));
                                            }
                                        }

                                        Entities.LinhaCadastroSegSocial.MoveValorParaTaxaReduzida(linhasExistentes, mesMapaEncargo, grupoPorNatureza.Key, movimento.PercEncargoAtual, movimento.PercEncargoReduz, (double)valorTratar, diasTrabalho, false);
                                    }
                                    else
                                    {
                                        // The first segment runs from DataInicial to the end of
                                        // its month. A second segment, from the first day of
                                        // DataFinal's month to DataFinal, exists only when the two
                                        // dates fall in different months.
                                        SelectionRange mesPrimeiro = new SelectionRange(movimento.DataInicial, movimento.DataInicial.EndOfMonth());
                                        SelectionRange mesSegundo = movimento.DataInicial.Month != movimento.DataFinal.Month ? new SelectionRange(movimento.DataFinal.FirstDayOfMonth(), movimento.DataFinal) : null;

                                        var diasPrimeiro = mesPrimeiro.Start.DaDuracaoPeriodo30(mesPrimeiro.End);
                                        var diasSegundo = mesSegundo?.Start.DaDuracaoPeriodo30(mesSegundo.End) ?? 0;

                                        // Both segments are prorated on a 30-day base. With 10 and
                                        // 20 days, a ValorSujeito of 90 splits into 30 and 60.
                                        var frPrimeiro = (decimal)diasPrimeiro / 30;
                                        var frSegundo = (decimal)diasSegundo / 30;

                                        decimal valorPrimeiro = 0;
                                        decimal valorSegundo = 0;

                                        foreach (var mov in grupoPorNatureza)
                                        {
                                            valorPrimeiro += mov.ValorSujeito * frPrimeiro;
                                            valorSegundo += mov.ValorSujeito * frSegundo;

                                            sb.AppendLine(string.Format(System.Globalization.NumberFormatInfo.InvariantInfo, "UPDATE MovimentosFuncionarios SET ValorSegSocialEntPatronal = {0} WHERE NumProc = {1} AND IdLinha = {2} AND CodMov = '{3}'",
                                                    mov.NovoEncargoTotal, mov.NumProc, mov.IdLinha, mov.Remuneracao?.Replace("'", "''")));
                                        }

                                        // Each segment total is rounded to two decimals through
                                        // Arredonda before it is moved.
                                        valorPrimeiro = (decimal)Extensions.Arredonda((double)valorPrimeiro, 2);
                                        valorSegundo = (decimal)Extensions.Arredonda((double)valorSegundo, 2);

                                        // The first segment is booked to the month before the
                                        // reference period, not to DataInicial's own month.
                                        var anterior = new DateTime(grupoPorPeriodo.Key.Item1, grupoPorPeriodo.Key.Item2, 1);
                                        anterior = anterior.AddMonths(-1);

                                        var mesMapaEncargoAnterior = anterior.ToString("yyyyMM");
                                        
                                        Entities.LinhaCadastroSegSocial.MoveValorParaTaxaReduzida(linhasExistentes, mesMapaEncargoAnterior, grupoPorNatureza.Key, movimento.PercEncargoAtual, movimento.PercEncargoReduz, (double)valorPrimeiro, diasPrimeiro, false);

                                        // A zero second-segment value skips the call, so a
                                        // single-month movement touches only the previous month.
                                        if (valorSegundo != 0)
                                        {
                                            Entities.LinhaCadastroSegSocial.MoveValorParaTaxaReduzida(linhasExistentes, mesMapaEncargo, grupoPorNatureza.Key, movimento.PercEncargoAtual, movimento.PercEncargoReduz, (double)valorSegundo, diasSegundo, false);
                                        }
                                    }
                                }
                            }

                            // Selects lines created in memory during this pass (state Added) for
                            // the month before the processing month that ended up negative. Where
                            // is deferred, so Any and the foreach each re-run the filter.
                            var linhasFuturas = linhasExistentes.Where(l => l.State == System.Data.DataRowState.Added && l.DataRemuneracao == mesMapaAnterior && l.ValorRem < 0);

                            if (linhasFuturas.Any())
                            {
                                // The previous map month's own lines are read so the negative
                                // added line can be netted against what was already declared
                                // there.
                                var linhasExistentesAnterior = ListaLinhasCadastro(empresa, grupoFuncionario.Key, mesMapaAnterior);

                                foreach (var linha in linhasFuturas)
                                {
                                    var linhaMesAnterior = linhasExistentesAnterior.FirstOrDefault(l => l.DataRemuneracao == mesMapaAnterior && l.Natureza == linha.Natureza && l.Taxa == linha.Taxa);

                                    // If the previous-month balance is negative, the deficit moves
                                    // to the current month's line with the same nature and rate.
                                    // For example, an existing 40 and an added -100 give -60: the
                                    // current line gains -60 and the added line becomes -40,
                                    // netting the previous month to zero.
                                    var sum = (linhaMesAnterior == null ? 0 : linhaMesAnterior.ValorRem) + linha.ValorRem;
                                    var dias = (linhaMesAnterior == null ? 0 : linhaMesAnterior.DiasTrabalho) + linha.DiasTrabalho;

                                    if (sum < 0)
                                    {
                                        var linhaMesAtual = linhasExistentes.FirstOrDefault(l => l.DataRemuneracao == mesMapa && l.Natureza == linha.Natureza && l.Taxa == linha.Taxa);

                                        if (linhaMesAtual != null)
                                        {
                                            linhaMesAtual.ValorRem += sum;
                                            linha.ValorRem -= sum;
                                        }
                                    }

                                    // Days are rebalanced the same way, independently of the
                                    // value; nothing moves when no current-month line with that
                                    // nature and rate exists.
                                    if (dias < 0)
                                    {
                                        var linhaMesAtual = linhasExistentes.FirstOrDefault(l => l.DataRemuneracao == mesMapa && l.Natureza == linha.Natureza && l.Taxa == linha.Taxa);

                                        if (linhaMesAtual != null)
                                        {
                                            linhaMesAtual.DiasTrabalho += dias;
                                            linha.DiasTrabalho -= dias;
                                        }
                                    }
                                }
                            }

                            var mesActual = $"{parameters.Ano:0000}{parameters.Mes:00}";

                            foreach (var linha in linhasExistentes)
                            {
                                // Empty lines are deleted unless they are a current-month line of
                                // a nature other than "P", or still carry a ValorIsentoSubsAlim
                                // amount.
                                if (linha.ValorRem == 0 && linha.DiasTrabalho == 0)
                                {
                                    if ((linha.DataRemuneracao != mesActual || linha.Natureza == "P") && linha.ValorIsentoSubsAlim == 0)
                                    {
                                        linha.SetDeleted();
                                    }
                                }
                                else if (linha.DiasTrabalho == 0 && linha.Natureza == "P")
                                {
                                    // A "P" line that keeps a value but has no days is changed to
                                    // nature "6".
                                    linha.Natureza = "6";
                                }
                            }

                            // The cadastro statements follow the movement updates in the same
                            // batch.
                            sb.AppendLine(Entities.LinhaCadastroSegSocial.GetListUpdate(linhasExistentes, mesMapa, parameters.IsV10));

                            // Sets ValorSegSocialEntPatronal and ValorIntroducaoEmpresa on
                            // TipoTabela 3 rows whose CodMov is the CodSegSocial from
                            // ParametrosRHP. The new value is the rounded sum of charges on
                            // TipoTabela < 3 rows for the same employee, NumProc, TipoVenc and
                            // effective year/month, using the reference year/month when either
                            // deferred flag is set. Rows with no match get 0, and only rows whose
                            // value differs are touched.
                            var query = @"
UPDATE M
SET M.ValorSegSocialEntPatronal = Round(ISNULL(Encargos.Encargos,0),2),
	M.ValorIntroducaoEmpresa = Round(ISNULL(Encargos.Encargos,0),2)
FROM MovimentosFuncionarios M
LEFT JOIN (
	SELECT Ano = CASE WHEN MF.CalculoDiferidoActivo = 0 AND MF.CalculoDiferido = 0 THEN MF.Ano ELSE MF.AnoReferencia END
	      , Mes = CASE WHEN MF.CalculoDiferidoActivo = 0 AND MF.CalculoDiferido = 0 THEN MF.MesFiscal ELSE MF.MesFiscalReferencia END
		  , MF.NumProc, MF.Funcionario
		  , Encargos = SUM(ValorSegSocialEntPatronal)
          , MF.TipoVenc
	FROM MovimentosFuncionarios MF
	WHERE MF.TipoTabela < 3
	GROUP BY 
			CASE WHEN MF.CalculoDiferidoActivo = 0 AND MF.CalculoDiferido = 0 THEN MF.Ano ELSE MF.AnoReferencia END
	      , CASE WHEN MF.CalculoDiferidoActivo = 0 AND MF.CalculoDiferido = 0 THEN MF.MesFiscal ELSE MF.MesFiscalReferencia END,
			MF.NumProc, MF.Funcionario, MF.TipoVenc
) Encargos ON Encargos.Funcionario = M.Funcionario 
			AND Encargos.Ano = M.AnoReferencia
			AND Encargos.Mes = M.MesFiscalReferencia
			AND Encargos.NumProc = M.NumProc 
			AND Encargos.TipoVenc = M.TipoVenc
WHERE TipoTabela = 3 AND CodMov = (SELECT TOP 1 CodSegSocial FROM ParametrosRHP)
AND ROUND(IsNull(Encargos.Encargos,0),2) <> ROUND(M.ValorSegSocialEntPatronal,2)
AND M.Ano = {0} AND M.Mesfiscal = {1} AND M.Funcionario = '{2}'"; //NÃO ALTERAR PARA INTERPOLAÇÃO

                            // Year and month are numeric; the employee code has its quotes doubled
                            // before it is placed inside the quoted literal.
                            query = string.Format(query, parameters.Ano, parameters.Mes, grupoFuncionario.Key?.Replace("'", "''"));
                            sb.AppendLine(query);

                            // The whole batch is sent in one call. The aggregate query comes after
                            // the movement updates so it sums the charges just written.
                            UpdateData(empresa, sb.ToString());
                            estado += toAdd * grupoFuncionario.Count();
                            if (progress != null) progress.Invoke(this, new System.ComponentModel.ProgressChangedEventArgs((int)estado, empresa.Codigo));

                            // Cancellation is checked only after an employee's batch has been
                            // written, so the work already saved for that employee stays in place.
                            if (cancelArgs != null && cancelArgs.Cancel)
                            {
                                throw new OperationCanceledException();
                            }
                        }
                        catch (OperationCanceledException) { throw; }
                        catch (Exception ex)
                        {
                            Trace.TraceError($"Erro ao remover encargos na empresa {empresa.Codigo} para o funcionário {grupoFuncionario.Key}: {ex.Message}");
                            // The wrapped exception stops the remaining employees of this company
                            // and reaches the company-level catch, which skips FixEncargosCBL for
                            // that company.
                            throw new Exception($"Funcionário {grupoFuncionario.Key}: {ex.Message}.", ex);
                        }
                    }

                    // Runs once per company, after every employee of it has succeeded.
                    FixEncargosCBL(new List<Entities.Company> { empresa }, parameters.Ano, parameters.Mes, null, cancelArgs);

                    Trace.TraceInformation($"{empresa.Codigo} - UpdateEncargosSS");
                }
                catch (OperationCanceledException) { throw; }
                catch (Exception ex)
                {
                    // The failure is recorded and the loop continues with the next company.
                    errosGeral.AppendLine($"{empresa.Codigo} - Erro ao efetuar correção: {ex.Message}.");
                    nErros++;
                }
            }

            if (nErros > 0)
            {
                // Raised only after all companies have been attempted, listing every company
                // error.
                throw new Exception("Não foi possivel atualizar em todas em empresas: " + errosGeral.ToString());
            }
        }

        /// <summary>
        /// Reads the CadastroSegSocial lines for one employee and map month into entity objects,
        /// doubling quotes in the employee code for the SQL literal.
        /// </summary>
        private List<Entities.LinhaCadastroSegSocial> ListaLinhasCadastro(Entities.Company company, string Funcionario, string mesMapa)
        {
            string query = @"SELECT Chave, DataRemuneracao, DiasTrabalho, Natureza, ValorRem, TaxaEmpresa, ValorContribEmpresa, SinalDias, TaxaFuncionario, ValorIsentoSubsAlim
FROM CadastroSegSocial
WHERE MesMapa = '{0}' AND Funcionario = '{1}'";

            query = string.Format(query, mesMapa, Funcionario?.Replace("'", "''"));

            var dt = GetData(company.Codigo, query);

            List<Entities.LinhaCadastroSegSocial> linhas = new List<Entities.LinhaCadastroSegSocial>();

            foreach (DataRow dr in dt.Rows)
            {
                // DiasTrabalho is negated when SinalDias is "-", so later sums of days carry the
                // sign. Taxa comes from TaxaEmpresa, and Chave is unboxed directly, so it requires
                // an integer column.
                linhas.Add(new Entities.LinhaCadastroSegSocial()
                {
                    Chave = (int)dr["Chave"],
                    DataRemuneracao = Convert.ToString(dr["DataRemuneracao"]),
                    ValorRem = Convert.ToDouble(dr["ValorRem"]),
                    ValorIsentoSubsAlim = Convert.ToDouble(dr["ValorIsentoSubsAlim"]),
                    Natureza = Convert.ToString(dr["Natureza"]),
                    Taxa = Convert.ToDecimal(dr["TaxaEmpresa"]),
                    DiasTrabalho = Convert.ToDouble(dr["DiasTrabalho"]) * (Convert.ToString(dr["SinalDias"]) == "-" ? -1 : 1),
                    TaxaFuncionario = Convert.ToDecimal(dr["TaxaFuncionario"])
                });
            }

            return linhas;
        }

    }
}
